/*
 * Pans and pinch-zooms city content held in a ScrollRect, with a spring-back that eases the scale
 * into a preferred band after a pinch ends. Update turns changes in two-finger spread into
 * HandleScale calls about the pinch midpoint. When the fingers lift, SetAutoScale plans an eased
 * return if the scale lies outside the band, and UpdateAutoScale plays it each frame; any
 * multi-touch cancels it. HandleScale also toggles a city effect object near scale 1. After a
 * release below the band, a further pinch to the minimum calls a Lua function instead of zooming.
 * Timed moves and point conversions work as in ScrollView4Map, using the GUI camera found by Init.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LuaFramework
{
    public class ScrollViewCityMap : ScrollRect
    {
        private Camera _camera;

        //缩放
        private int _touchNum;
        private float _preDistance;
        private float _zoomOutFullTwoPointDistance;
        /// <summary>
        /// Hard limits for any scale HandleScale applies.
        /// </summary>
        public float _maxScale = 1.5f;
        public float _minScale = 0.7f;
        //一段区域内缩放自动一点回弹
        public float _autoScaleUpper = 1.3f;
        /// <summary>
        /// Band the scale springs back into after a pinch; from outside it, SetAutoScale plans a
        /// move to the nearer edge.
        /// </summary>
        public float _autoScaleLower = 0.9f;
        private float _autoScaleInitSpd; //初始速度
        private float _autoScaleAccSpd; //加速度
        /// <summary>
        /// Scale at the start of the spring-back; each eased value is computed from it, not from
        /// the current scale.
        /// </summary>
        private float _autoScaleInitValue;
        private float _autoScaleAccumulatedTime; //累计的时间
        /// <summary>
        /// Duration of the spring-back in seconds.
        /// </summary>
        public float _autoScaleTime = 0.8f;
        /// <summary>
        /// Screen point of the last zoom, reused as the pivot for spring-back steps.
        /// </summary>
        private Vector2 _autoScaleCenterPoint; //中心点
        /// <summary>
        /// Set while two fingers are down; clearing it on release triggers SetAutoScale.
        /// </summary>
        private bool _bIsZoom = false;
        /// <summary>
        /// Set when a pinch is released below the band. While it is set, a pinch that reaches the
        /// minimum scale triggers the Lua call in HandleScale.
        /// </summary>
        private bool _bHasScaledToMin; //是否缩放至最小尺寸

        private GameObject effectui;
        private GameObject effectuiclose;
        private PanelManager panelmanager;
        /// <summary>
        /// Looks up the panel_cityeffect UI through PanelManager on first use and returns its first
        /// child. If GetUI returns nothing, the result is null and the lookup is retried on the
        /// next access.
        /// </summary>
        private GameObject CityEffect
        {
            get
            {
                if (effectui == null)
                {
                    panelmanager = AppFacade.Instance.GetManager<PanelManager>("PanelManager");
                    if (panelmanager != null)
                    {
                        LuaBehaviour lb = panelmanager.GetUI("panel_cityeffect");
                        if (lb != null)
                        {
                            effectui = lb.gameObject;
                            effectuiclose = effectui.transform.GetChild(0).gameObject;
                        }
                    }
                }
                return effectuiclose;
            }
        }
        //移动
        private float _moveDeltaTime;
        private Vector2 _moveDestScreenPoint;
        private Vector2 _moveSrcScreenPoint;
        private Vector2 _moveTilePoint;
        private float _moveScale;
        /// <summary>
        /// When false, CheckOutOfBoundary leaves the content position unclamped.
        /// </summary>
        public bool bCheckOut = true;

        protected override void Start()
        {
            Init();
        }

        public void Init()
        {
            if (_camera != null)
                return;

            // Uses the GUI camera under Canvas rather than a separate map camera.
            _camera = GameObject.Find("GUIRoot").transform.FindChild("Canvas/GuiCamera").GetComponent<Camera>();
        }

        //滑动开始
        public override void OnBeginDrag(PointerEventData eventData)
        {
            //多点触碰时不开始滑动
            if (Input.touchCount > 1)
                return;

            base.OnBeginDrag(eventData);
        }

        //滑动
        public override void OnDrag(PointerEventData eventData)
        {
            //多点触碰时禁止滑动
            if (Input.touchCount > 1)
            {
                _touchNum = Input.touchCount;
                return;
            }

            //多指变为单指时重新开始拖拽
            if (_touchNum > 1 && Input.touchCount == 1)
            {
                _touchNum = 1;
                // Resetting the drag start avoids a jump by the distance the finger travelled
                // during the pinch.
                base.OnBeginDrag(eventData);
                return;
            }

            base.OnDrag(eventData);
        }

        //滑动结束
        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
        }

        void Update()
        {
            if (_camera == null)
                return;

            //多指操作会停止自动缩放
            if (Input.touchCount > 1)
            {
                StopAutoScale();
            }

            if (Input.touchCount == 2)
            {
                if (!_bIsZoom)
                {
                    _bIsZoom = true;
                }

                Touch t_touch0 = Input.GetTouch(0);
                Touch t_touch1 = Input.GetTouch(1);
                Vector2 t_pos0 = t_touch0.position;
                Vector2 t_pos1 = t_touch1.position;
                float t_distance = Vector2.Distance(t_pos0, t_pos1);

                if (t_touch0.phase == TouchPhase.Began || t_touch1.phase == TouchPhase.Began)
                {
                    _preDistance = t_distance;
                    StopMovement(); //缩放时停止拖动
                }
                else if (t_touch0.phase == TouchPhase.Moved || t_touch1.phase == TouchPhase.Moved)
                {
                    // A single moving finger is enough here. E.g. a spread going from 300 to 270
                    // at scale 1.2 gives 1.08.
                    float t_scale = t_distance * content.localScale.x / _preDistance;
                    HandleScale(t_scale, (t_pos0 + t_pos1) / 2f);
                }

                _preDistance = t_distance;
            }
            else
            {
                if (_bIsZoom)
                {
                    _bIsZoom = false;
                    StopMovement(); //缩放时停止拖动

                    // Plans the spring-back from the scale the pinch ended at.
                    SetAutoScale();
                }
            }

            // Spring-back runs before timed moves each frame.
            UpdateAutoScale(Time.deltaTime);
            UpdateMove();
        }

        public void HandleScale(float scale, Vector2 midPoint)
        {
            RectTransform t_content = content;

            // After a release below the band, pinching down to the minimum does not zoom. Instead,
            // the flags clear, inertia stops, and OnClickWildButtonCallBack on panel_bottom_group
            // is called through Util.CallMethod.
            if (_bHasScaledToMin && scale <= _minScale)
            {
                _bHasScaledToMin = false;
                _bIsZoom = false;
                StopMovement();

                Util.CallMethod("panel_bottom_group", "OnClickWildButtonCallBack");
                return;
            }
            scale = Mathf.Clamp(scale, _minScale, _maxScale);
            if (scale == t_content.localScale.x)
                return;

            // Zooming back above the lower band edge disarms that call.
            if (scale > _autoScaleLower)
            {
                _bHasScaledToMin = false;
            }

            // Remembered so that a later spring-back zooms about the same screen point.
            _autoScaleCenterPoint = midPoint;
            Vector2 t_midTilePoint0 = this.ConvertScreenToTilePoint(midPoint);

            t_content.localScale = new Vector3(scale, scale, t_content.localScale.z);

            // The effect child is shown only while the scale is within 0.05 of 1, e.g. at 0.97 but
            // not at 0.94.
            if (CityEffect != null)
                this.CityEffect.SetActive(Mathf.Abs(t_content.localScale.x - 1) < .05f);

            Vector2 t_midTilePoint1 = this.ConvertScreenToTilePoint(midPoint);

            Vector2 t_delta = (t_midTilePoint1 - t_midTilePoint0) * scale;
            // This shift keeps the point under midPoint fixed, as in ScrollView4Map.HandleScale,
            // but here it is added to the world position.
            t_content.position += new Vector3(t_delta.x, t_delta.y, 0);

            CheckOutOfBoundary();
        }

        /// <summary>
        /// Disarms the minimum-scale call. Zeroing the acceleration marks the spring-back as
        /// inactive, so UpdateAutoScale skips it.
        /// </summary>
        public void ResetData()
        {
            _bHasScaledToMin = false;
            _autoScaleAccSpd = 0;
        }

        /// <summary>
        /// Plans a constant deceleration to the nearer band edge, arriving after _autoScaleTime
        /// with zero speed: a start speed of 2d/T and an acceleration of -2d/T² reach s+d at time
        /// T. E.g. from 1.5 to 1.3 with T = 0.8, d is -0.2, speed -0.5 and acceleration 0.625,
        /// giving 1.35 at 0.4 s. Inside the band, nothing is planned.
        /// </summary>
        private void SetAutoScale()
        {
            _bHasScaledToMin = false;
            float t_scale = content.localScale.x;
            if (t_scale > _autoScaleUpper)
            {
                _autoScaleInitSpd = 2 * (_autoScaleUpper - t_scale) / _autoScaleTime;
                _autoScaleAccSpd = -2 * (_autoScaleUpper - t_scale) / (_autoScaleTime * _autoScaleTime);
                _autoScaleInitValue = t_scale;
                _autoScaleAccumulatedTime = 0;
            }
            else if (t_scale < _autoScaleLower)
            {
                // Ending below the band arms the minimum-scale call in HandleScale.
                _bHasScaledToMin = true;
                _autoScaleInitSpd = 2 * (_autoScaleLower - t_scale) / _autoScaleTime;
                _autoScaleAccSpd = -2 * (_autoScaleLower - t_scale) / (_autoScaleTime * _autoScaleTime);
                _autoScaleInitValue = t_scale;
                _autoScaleAccumulatedTime = 0;
            }
        }

        /// <summary>
        /// A zero acceleration is the marker for no spring-back, so zeroing it ends the animation;
        /// if it is already zero, nothing changes.
        /// </summary>
        private void StopAutoScale()
        {
            if (_autoScaleAccSpd != 0)
            {
                _autoScaleInitSpd = 0;
                _autoScaleAccSpd = 0;
                _autoScaleAccumulatedTime = 0;
                _autoScaleInitValue = 0;
            }
        }

        private void UpdateAutoScale(float dt)
        {
            if (_autoScaleAccSpd == 0)
                return;

            float t_scale = content.localScale.x;
            // Stops as soon as the scale is back inside the band, whatever time is left.
            if (t_scale <= _autoScaleUpper && t_scale >= _autoScaleLower)
            {
                StopAutoScale();
            }
            else
            {
                if (_autoScaleAccumulatedTime < _autoScaleTime)
                {
                    // Time is capped at _autoScaleTime, so the last step lands exactly on the band
                    // edge.
                    _autoScaleAccumulatedTime = Mathf.Min(_autoScaleAccumulatedTime + dt, _autoScaleTime);
                    float t_scale2 = _autoScaleInitSpd * _autoScaleAccumulatedTime + 0.5f * _autoScaleAccSpd * _autoScaleAccumulatedTime * _autoScaleAccumulatedTime;
                    t_scale2 += _autoScaleInitValue;
                    // Clamping ensures the value never passes the edge it is heading for.
                    if (t_scale > _autoScaleUpper)
                        t_scale2 = Mathf.Max(t_scale2, _autoScaleUpper);
                    if (t_scale < _autoScaleLower)
                        t_scale2 = Mathf.Min(t_scale2, _autoScaleLower);
                    this.HandleScale(t_scale2, _autoScaleCenterPoint);
                }
                else
                {
                    StopAutoScale();
                }
            }
        }

        //范围控制
        private bool CheckOutOfBoundary()
        {
            if (!bCheckOut)
                return true;

            RectTransform t_content = content;

            // Same limits as ScrollView4Map: x between -width*scale+360 and -360, y between 640
            // and height*scale-640.
            float kX = 720f * 0.5f;
            float kY = 1280f * 0.5f;

            float t_xMin = -kX;
            float t_xMax = -t_content.rect.width * t_content.localScale.x + kX;
            float t_yMin = t_content.rect.height * t_content.localScale.x - kY;
            float t_yMax = kY;

            Vector3 t_pos = (Vector3)t_content.anchoredPosition;

            if (t_pos.x > t_xMin)
                t_pos.x = t_xMin;
            else if (t_pos.x < t_xMax)
                t_pos.x = t_xMax;
            if (t_pos.y > t_yMin)
                t_pos.y = t_yMin;
            else if (t_pos.y < t_yMax)
                t_pos.y = t_yMax;

            t_content.anchoredPosition = t_pos;

            return true;
        }

        /// <summary>
        /// Same two modes as ScrollView4Map.MoveTileToScreenPoint: an immediate shift when
        /// deltaTime is 0, otherwise a timed move stored for UpdateMove.
        /// </summary>
        public void MoveTileToScreenPoint(Vector2 screenPoint, Vector2 tilePoint, float deltaTime = 0f, float scale = 0f)
        {
            if (_camera == null)
                return;

            StopMovement();
            _moveDeltaTime = 0;
            if (deltaTime == 0)
            {
                Vector2 t_deltaPoint = (ConvertScreenToTilePoint(screenPoint) - tilePoint) * content.localScale.x;
                content.anchoredPosition += t_deltaPoint;
                if (scale != 0)
                {
                    HandleScale(scale, screenPoint);
                }
                else
                {
                    CheckOutOfBoundary();
                }
            }
            else
            {
                _moveDeltaTime = deltaTime;
                _moveDestScreenPoint = screenPoint;
                _moveSrcScreenPoint = ConvertTileToScreenPoint(tilePoint);
                _moveScale = scale;
                _moveTilePoint = tilePoint;
            }
        }

        public Vector2 ConvertScreenToTilePoint(Vector2 screenPoint)
        {
            if (_camera == null)
            {
                Debug.LogWarning("ScrollView4Map ConvertScreenToTilePoint Error: _camera is null.");
                return Vector2.zero;
            }

            return TMXLayer.RayCrossWithPlaneXY(_camera.ScreenPointToRay(screenPoint), content.transform);
        }

        public Vector2 ConvertTileToScreenPoint(Vector2 tilePoint)
        {
            if (_camera == null)
            {
                Debug.LogWarning("ScrollView4Map ConvertTileToScreenPoint Error: _camera is null.");
                return Vector2.zero;
            }

            return _camera.WorldToScreenPoint(content.transform.TransformPoint(tilePoint));
        }

        /// <summary>
        /// Same computation as ScrollView4Map.StaggeredCoordForPosition. The column and two-row
        /// band come first, then a slope test against the tile's height/width ratio picks the base
        /// tile or a neighbour.
        /// </summary>
        public Vector2 StaggeredCoordForPosition(Size mapSize, Size tileSize, Vector2 position)
        {
            int t_xMode = (int)Math.Floor((double)position.x) % (int)tileSize.width;
            int t_yMode = (int)Math.Floor(mapSize.height / 2 * tileSize.height + tileSize.height / 2 - position.y) % (int)tileSize.height;
            int t_yBase = (int)Math.Floor((mapSize.height / 2 * tileSize.height + tileSize.height / 2 - position.y) / tileSize.height) * 2;
            int t_xBase = (int)Math.Floor(position.x / tileSize.width);

            float t_rate = tileSize.height / tileSize.width;

            int offx = 0;
            int offy = 0;

            float t_rate4Pos = 0f;

            if (t_xMode <= tileSize.width / 2)
            {
                t_rate4Pos = (tileSize.height / 2 - t_yMode) / t_xMode;
                if (t_rate4Pos > t_rate)
                {
                    offx = 0; offy = -1;
                }
                else if (t_rate4Pos < (-t_rate))
                {
                    offx = 0; offy = 1;
                }
            }
            else
            {
                t_rate4Pos = (tileSize.height / 2 - t_yMode) / (tileSize.width - t_xMode);
                if (t_rate4Pos > t_rate)
                {
                    offx = 1; offy = -1;
                }
                else if (t_rate4Pos < (-t_rate))
                {
                    offx = 1; offy = 1;
                }
            }

            return new Vector2(t_xBase + offx, t_yBase + offy);
        }

        //移动
        private void UpdateMove()
        {
            if (_moveDeltaTime > 0)
            {
                // Covers dt/remaining of the screen gap each frame, so the point moves at constant
                // speed. The scale approaches _moveScale the same way, and on timeout the point
                // snaps to its target.
                Vector2 t_deltaSrc = (_moveDestScreenPoint - _moveSrcScreenPoint) * Time.deltaTime / _moveDeltaTime;
                _moveSrcScreenPoint += t_deltaSrc;
                Vector2 t_deltaPoint = (ConvertScreenToTilePoint(_moveSrcScreenPoint) - _moveTilePoint) * content.localScale.x;
                content.anchoredPosition += t_deltaPoint;
                if (_moveScale != 0)
                {
                    float t_scale = content.localScale.x + Time.deltaTime * (_moveScale - content.localScale.x) / _moveDeltaTime;
                    HandleScale(t_scale, _moveSrcScreenPoint);
                }
                else
                {
                    CheckOutOfBoundary();
                }

                _moveDeltaTime -= Time.deltaTime;

                if (_moveDeltaTime < 0)
                {
                    _moveDeltaTime = 0;
                    t_deltaPoint = (ConvertScreenToTilePoint(_moveDestScreenPoint) - _moveTilePoint) * content.localScale.x;
                    content.anchoredPosition += t_deltaPoint;
                    CheckOutOfBoundary();
                }
            }
        }
    }
}
