/*
 * Pans and pinch-zooms a map held in a ScrollRect, and can glide a chosen map point to a screen
 * position. Each frame, Update reads the touches. Two fingers drive HandleScale, which rescales
 * the content about the pinch midpoint and then clamps its position through CheckOutOfBoundary. At
 * small scales, single taps or mouse clicks are checked for a double tap, which starts a move.
 * MoveTileToScreenPoint either shifts the content at once or stores a timed move that UpdateMove
 * advances every frame. Screen and content points are converted through the map camera found by
 * Init, and most methods do nothing until Init has run.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LuaFramework
{
    public class ScrollView4Map : ScrollRect
    {
        /// <summary>
        /// Map camera located by Init. While it is null, Update and MoveTileToScreenPoint return
        /// early and the two conversion methods return zero.
        /// </summary>
        private Camera _camera;
        private Transform _mapTransform;
        private TMXTiledMap _map;
        private MapManager _mapManager;

        /// <summary>
        /// Finger count seen while a multi-finger drag was blocked; OnDrag uses it to notice the
        /// switch back to one finger.
        /// </summary>
        private int _touchNum;
        /// <summary>
        /// Time and screen position of the previous tap, used for double-tap detection in Update;
        /// OnBeginDrag zeroes the position.
        /// </summary>
        private double _lastClickTime;
        private Vector2 _lastClickPoint = Vector2.zero;

        //缩放
        private float _preDistance;
        /// <summary>
        /// True while two fingers are down. OnDrag refuses to drag while it is set, and clearing it
        /// in Update also stops scroll inertia.
        /// </summary>
        private bool _isZoom = false;
        /// <summary>
        /// Limits that HandleScale clamps every scale to, including the steps of animated scaling.
        /// </summary>
        public float _maxScale = 1.3f;
        public float _minScale = 0.7f;

        //移动
        private float _moveDeltaTime;
        /// <summary>
        /// State of a timed move set by MoveTileToScreenPoint: seconds remaining, target screen
        /// point, current screen point of the moving point, that point in content space, and target
        /// scale (0 means no scaling).
        /// </summary>
        private Vector2 _moveDestScreenPoint;
        private Vector2 _moveSrcScreenPoint;
        private Vector2 _moveTilePoint;
        private float _moveScale;

        protected override void Start()
        {
            Init();
        }

        public void Init()
        {
            // Returns early once the camera is known, so repeated calls do no further lookups.
            if (_camera != null)
                return;

            // The camera is found by a fixed path under GUIRoot; _map is set only when content has
            // a Map/BG child carrying a TMXTiledMap.
            _camera = GameObject.Find("GUIRoot").transform.FindChild("Canvas3/MapCamera").GetComponent<Camera>();
            _mapTransform = content.transform.FindChild("Map/BG");
            if (_mapTransform != null)
            {
                _map = _mapTransform.GetComponent<TMXTiledMap>();
            }
            _mapManager = AppFacade.Instance.GetManager<MapManager>("MapManager");
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            //多点触碰时不开始滑动
            if (Input.touchCount > 1)
                return;

            // Clearing the last tap position means a tap that follows a drag is not paired with
            // the tap before it, unless it lands within 50 pixels of the screen origin.
            _lastClickPoint = Vector3.zero;
            base.OnBeginDrag(eventData);
        }

        public override void OnDrag(PointerEventData eventData)
        {
            //多点触碰时禁止滑动
            if (Input.touchCount > 1 || _isZoom)
            {
                // Remember the finger count so the next single-finger drag event can restart the
                // drag.
                _touchNum = Input.touchCount;
                return;
            }

            //多指变为单指时重新开始拖拽
            if (_touchNum > 1 && Input.touchCount == 1)
            {
                _touchNum = 1;
                // Restarting resets the ScrollRect's drag start to the current pointer, so the
                // content does not jump by how far the remaining finger moved during the pinch;
                // this event itself does not move the content.
                base.OnBeginDrag(eventData);
                return;
            }

            base.OnDrag(eventData);
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
        }

        void Update()
        {
            if (_camera == null)
                return;

            if (Input.touchCount == 2)
            {
                if (!_isZoom)
                {
                    _isZoom = true;
                }

                Touch t_touch0 = Input.GetTouch(0);
                Touch t_touch1 = Input.GetTouch(1);
                Vector2 t_pos0 = t_touch0.position;
                Vector2 t_pos1 = t_touch1.position;
                float t_distance = Vector2.Distance(t_pos0, t_pos1);

                // A newly placed finger resets the reference distance and halts inertia. Zooming
                // only happens when both fingers report Moved in the same frame.
                if (t_touch0.phase == TouchPhase.Began || t_touch1.phase == TouchPhase.Began)
                {
                    _preDistance = t_distance;
                    StopMovement(); //缩放时停止拖动
                }
                else if (t_touch0.phase == TouchPhase.Moved && t_touch1.phase == TouchPhase.Moved)
                {
                    // Scale follows the change in finger spread since the previous frame; e.g. a
                    // spread going from 200 to 220 at scale 1.0 gives 1.1.
                    float t_scale = t_distance * content.localScale.x / _preDistance;
                    HandleScale(t_scale, (t_pos0 + t_pos1) / 2f);
                }
                // Stored every frame, so each step is measured against the previous frame, not
                // against the start of the pinch.
                _preDistance = t_distance;
            }
            else
            {
                if (_isZoom)
                {
                    _isZoom = false;
                    StopMovement(); //缩放时停止拖动
                }


                // Taps only count while the map is zoomed out to at most the MapManager's
                // threshold scale.
                if (getScale() <= _mapManager.m_MiniMapStartShowScale)
                {
                    bool t_bClick = false;
                    Vector2 t_screenPoint = Vector2.zero;

                    //单点
                    if (Input.touchCount == 1)
                    {
                        Touch t_touch = Input.GetTouch(0);
                        // A touch counts as a tap when it ends; a mouse click counts when the
                        // button goes down.
                        if (t_touch.phase == TouchPhase.Ended)
                        {
                            t_screenPoint = t_touch.position;
                            t_bClick = true;
                        }
                    }
                    //pc
                    else if (Input.GetMouseButtonDown(0))
                    {
                        t_screenPoint = Input.mousePosition;
                        t_bClick = true;
                    }

                    if (t_bClick)
                    {
                        double t_curTime = Time.realtimeSinceStartup;

                        //双击
                        if (Vector2.Distance(t_screenPoint, _lastClickPoint) < 50f &&
                            (t_curTime - _lastClickTime) < 0.5)
                        {
                            // A double tap is a second tap within 50 pixels and 0.5 seconds of the
                            // first. The tapped point is kept under the tap while the scale heads
                            // to 0.7, over 0.7 minus the current scale in seconds. At scale 0.7
                            // that time is 0, so the shift happens at once. Above 0.7 the time is
                            // negative, and UpdateMove, which runs only while time is positive,
                            // ignores it.
                            MoveTileToScreenPoint(t_screenPoint, ConvertScreenToTilePoint(t_screenPoint), 0.7f - this.getScale(), 0.7f);
                        }

                        _lastClickPoint = t_screenPoint;
                        _lastClickTime = t_curTime;
                    }
                }
            }

            UpdateMove();
        }

        /// <summary>
        /// Uniform scale of the content, read from its x axis.
        /// </summary>
        public float getScale()
        {
            return content.localScale.x;
        }

        //设置缩放
        private void HandleScale(float scale, Vector2 midPoint)
        {
            // Zooms about midPoint. The content point under midPoint is found before and after the
            // rescale, and the content is shifted by the difference so that point stays under the
            // fingers. A clamped scale equal to the current one returns before any shift or
            // boundary check.
            RectTransform t_content = content;
            scale = Mathf.Clamp(scale, _minScale, _maxScale);
            if (scale == t_content.localScale.x)
                return;


            Vector2 t_midTilePoint0 = this.ConvertScreenToTilePoint(midPoint);

            t_content.localScale = new Vector3(scale, scale, t_content.localScale.z);

            Vector2 t_midTilePoint1 = this.ConvertScreenToTilePoint(midPoint);

            // The difference is in content units, so it is multiplied by the new scale to get
            // parent units.
            Vector2 t_delta = (t_midTilePoint1 - t_midTilePoint0) * scale;
            t_content.localPosition += new Vector3(t_delta.x, t_delta.y, 0);

            CheckOutOfBoundary();
        }


        //范围控制
        private bool CheckOutOfBoundary()
        {
            RectTransform t_content = content;

            // Limits built from half of 720 and 1280: x stays between -width*scale+360 and -360, y
            // between 640 and height*scale-640. E.g. width 2000 at scale 1 allows x from -1640 to
            // -360.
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
        /// Takes a coordinate in the layer named TileLayer and turns it into that tile's centre
        /// (layer position plus half a tile). It carries that point from map space through world
        /// space into content space, then passes it to MoveTileToScreenPoint. Needs _map, so Map/BG
        /// must have existed when Init ran.
        /// </summary>
        public void MoveTileCoordToScreenPoint(Vector2 screenPoint, Vector2 tileCoord, float deltaTime = 0f, float scale = 0f)
        {
            TMXLayer t_layer = _map.getLayer("TileLayer");
            if (t_layer == null)
            {
                Debug.LogError("ScrollView4Map MoveTileCoordToScreenPoint Error: layer is null.");
                return;
            }
            Vector2 t_mapPoint = t_layer.getPositionAt(ref tileCoord);
            t_mapPoint += new Vector2(_map._tileSize.width / 2f, _map._tileSize.height / 2f);

            Vector2 t_tilePoint = (Vector2)content.transform.InverseTransformPoint(_mapTransform.TransformPoint(t_mapPoint));

            MoveTileToScreenPoint(screenPoint, t_tilePoint, deltaTime, scale);
        }

        /// <summary>
        /// Puts content point tilePoint under screenPoint. Any inertia and any earlier timed move
        /// are cancelled first. With deltaTime 0, the content shifts now and a non-zero scale is
        /// then applied about screenPoint; otherwise the start and target screen points are stored
        /// for UpdateMove.
        /// </summary>
        public void MoveTileToScreenPoint(Vector2 screenPoint, Vector2 tilePoint, float deltaTime = 0, float scale = 0)
        {
            if (_camera == null)
                return;

            StopMovement();
            _moveDeltaTime = 0;
            if (deltaTime == 0)
            {
                // E.g. if the point under screenPoint lies 30 content units right of tilePoint at
                // scale 0.8, the content moves 24 units right, which brings tilePoint under
                // screenPoint.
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
                // The start is where tilePoint currently appears on screen.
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

            // Casts a camera ray through the screen point onto the content's plane. The result is
            // used as a content-space point, the reverse of ConvertTileToScreenPoint.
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

        public Vector2 ConvertScreenToTileCoord(Vector2 screenPoint)
        {
            // Unlike the other conversions, this one intersects the map transform's plane and does
            // not check the camera.
            Vector2 t_worldPoint = TMXLayer.RayCrossWithPlaneXY(_camera.ScreenPointToRay(screenPoint), _mapTransform.transform);

            return StaggeredCoordForPosition(_map._mapSize, _map._tileSize, t_worldPoint);
        }

        /// <summary>
        /// Splits the point into a column one tile wide and a band one tile high, counted down from
        /// the map's top; band indices advance two rows at a time. The slope of the point within
        /// the band is then compared with the tile's height/width ratio to pick the base tile or a
        /// neighbour above or below, one column right in the right half.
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

            // E.g. with 100x50 tiles and map height 10, (110, 270) gives column 1, offsets 10 and
            // 5, and slope (25-5)/10 = 2, which is steeper than the ratio, so the result is (1,
            // -1). (130, 250) has slope 0 and stays at (1, 0).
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
                // Each frame the moving screen point covers dt/remaining of the gap left, which
                // gives constant speed; with 0.5 s left and a 0.1 s frame it moves a fifth of the
                // way. The content is then shifted so _moveTilePoint sits under that point, and
                // the scale approaches _moveScale the same way.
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

                // When time runs out, the point snaps to the target, absorbing the overshoot of
                // the last frame.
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
