/*
 * A uGUI Text subclass that shows emoji as separate child image objects placed over hidden
 * placeholder glyphs. On each mesh rebuild, OnPopulateMesh queues the existing emoji children for
 * deletion. NewPopulate then lays out a copy of the text in which every emoji code point is one
 * U+FFFD char, and SetPositionOfEmojis walks the generated quads, makes the emoji quads
 * transparent and queues a positioned Emoji object for each. Update destroys the old objects and
 * activates the new ones, so deleteTheese and activateTheese carry state from a rebuild to the
 * next frame. The shortcode-converted text is cached in _text, and the string and count helpers
 * scan it with the same four ranges as IsEmojiChar.
 */
using System;
using System.Collections.Generic;
using System.Linq; 
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Elnonia.EmojiAssist;

namespace UnityEngine.UI
{   
	/// <summary>
	/// ExecuteInEditMode lets Update and the mesh callbacks run in the editor as well, which is why
	/// RefreshEmojis checks for play mode before destroying.
	/// </summary>
	[ExecuteInEditMode]
	public class TextWithEmoji : Text  {

		/// <summary>
		/// Static, so verbose logging is switched for every instance at once.
		/// </summary>
		public static bool _verbose = false; 

		/// <summary>
		/// Only read by NewPopulate, which logs a message and lays out the text anyway.
		/// </summary>
		public static bool InputIsAppending = false;

		private float _fontHeight;
		private float _fontWidth;

		/// <summary>
		/// Scratch buffer for one glyph quad, refilled for each group of four vertices so that no
		/// array is allocated per quad.
		/// </summary>
		private UIVertex[] m_TempVerts = new UIVertex[4];

		/// <summary>
		/// Lazily creates the child that parents all emoji images. Adding RectTransform replaces
		/// its Transform, and the local position, scale and rotation are reset so that coordinates
		/// taken from the text's own vertices map straight into it.
		/// </summary>
		public RectTransform EmojiContainer
		{
			get{ 
				if(emojiContainer == null)
				{
					if (_verbose) Debug.Log ("Creating EmojiContainer");
					emojiContainer = new GameObject("EmojiContainer");
					emojiContainer.AddComponent<CanvasRenderer> ();
					var rt = emojiContainer.AddComponent<RectTransform>();
					rt.SetParent (GetComponent<RectTransform> ());
					emojiContainer.transform.localPosition = Vector3.zero;
					emojiContainer.transform.localScale = Vector3.one;
					emojiContainer.transform.localRotation = Quaternion.identity;
				}
				try{
					var rectTransform = emojiContainer.GetComponent<RectTransform>();
					if(rectTransform == null)
						Debug.LogError("no rect transform");
				} 
				catch(Exception e)
				{
					emojiContainer = null;
				}
				var rectTranformSelf = emojiContainer.GetComponent<RectTransform>();
				return rectTranformSelf;
			}

		}
#region Emoji Variables

		public float ImageScale = 1f;
		public Material emojiiMaterial;

		[HideInInspector]
		public GameObject emojiContainer;
		[HideInInspector]
		public bool shortCodesEnabled = true;

		private string _prevText = string.Empty;
		private string _formattetText = string.Empty;

		/// <summary>
		/// Shortcodes.Emojify runs only when text differs from the last value seen, and text
		/// without any ':' is used unchanged. With shortCodesEnabled false, the raw text is
		/// returned every time.
		/// </summary>
		private string _text
		{
			get
			{ 
				if (shortCodesEnabled) {
					if (string.IsNullOrEmpty (_prevText) || _prevText != text) {
						_prevText = text;
						if (!text.Contains (":")) {
							_formattetText = text;
						} else {
							_formattetText = Shortcodes.Emojify (text);
						}
					}
					return _formattetText;
				} else {
					return text;
				}
			}
		}

		public string TextEmojified 
		{
			get
			{ 
                return _text;
                
			}
		}
		public string TextUnemojified {
			get
			{ 
                return Shortcodes.Unemojify(_text, null);
			}
		}
		/// <summary>
		/// Counts a surrogate pair once. For example, "Hi" followed by U+1F600 returns 1 and sets
		/// numNormal to 2.
		/// </summary>
		public int CountNumberOfEmojiAvail(out int numNormal)
		{
			int numEmojiReplaced = 0;
			numNormal = 0;
			foreach (int code in _text.AsCodePoints())
			{
				if (code >= 0x1F600 && code <= 0x1F64F) numEmojiReplaced++;
				else if (code >= 0x2700 && code <= 0x27BF) numEmojiReplaced++;
				else if (code >= 0x1F680 && code <= 0x1F6C0) numEmojiReplaced++;
				else if (code >= 0x1F300 && code <= 0x1F5FF) numEmojiReplaced++;
				else numNormal++;
			}
			return numEmojiReplaced;
		}
		/// <summary>
		/// Each emoji code point becomes one U+FFFD char. Other code points are copied, and any
		/// that need two UTF-16 chars trigger the error log.
		/// </summary>
		public string TextWithEmojisAsReplacementChars
		{
			get
			{	
				var s = string.Empty;
				foreach (int code in _text.AsCodePoints())
				{
					if (code >= 0x1F600 && code <= 0x1F64F) s += char.ConvertFromUtf32(0xFFFD);
					else if (code >= 0x2700 && code <= 0x27BF) s += char.ConvertFromUtf32(0xFFFD);
					else if (code >= 0x1F680 && code <= 0x1F6C0) s += char.ConvertFromUtf32(0xFFFD);
					else if (code >= 0x1F300 && code <= 0x1F5FF) s += char.ConvertFromUtf32(0xFFFD);
					else {
						var newStringLet = char.ConvertFromUtf32(code);
						int before = s.Length;
						s += newStringLet;
						if(s.Length > before + 1)
						{
							Debug.LogError("Warning the string increasd more than one character");
						}
					}
				}
				return s;
			}
		}
		/// <summary>
		/// Same transform as TextWithEmojisAsReplacementChars. This is the string that actually
		/// gets laid out, so each emoji takes exactly one char.
		/// </summary>
		private string _textAsStringWithEmojisReplaced
		{
			get
			{	
				var s = string.Empty;
				foreach (int code in _text.AsCodePoints())
				{
					if (code >= 0x1F600 && code <= 0x1F64F) s += char.ConvertFromUtf32(0xFFFD);
					else if (code >= 0x2700 && code <= 0x27BF) s += char.ConvertFromUtf32(0xFFFD);
					else if (code >= 0x1F680 && code <= 0x1F6C0) s += char.ConvertFromUtf32(0xFFFD);
					else if (code >= 0x1F300 && code <= 0x1F5FF) s += char.ConvertFromUtf32(0xFFFD);
					else {
						var newStringLet = char.ConvertFromUtf32(code);
						int before = s.Length;
						s += newStringLet;
						if(s.Length > before + 1)
						{
							Debug.LogError("Warning the string increasd more than one character");
						}
					}
				}
				return s;
			}
		}

		/// <summary>
		/// For example, 0x2705 falls in 0x2700–0x27BF and returns true, while 0x1F6C1 is one past
		/// the 0x1F680 range and returns false.
		/// </summary>
		public static bool IsEmojiChar(int codePoint)
		{
			if (codePoint >= 0x1F600 && codePoint <= 0x1F64F) return true;
			if (codePoint >= 0x2700 && codePoint <= 0x27BF) return true;
			if (codePoint >= 0x1F680 && codePoint <= 0x1F6C0) return true;
			if (codePoint >= 0x1F300 && codePoint <= 0x1F5FF) return true;
			return false;
		}

		/// <summary>
		/// Like the replacement variant, except that emoji code points are dropped instead of
		/// replaced.
		/// </summary>
		public string TextAsStringWithOutEmojisInIT
		{
			get
			{	
				var s = string.Empty;
				foreach (int code in _text.AsCodePoints())
				{
					if (code >= 0x1F600 && code <= 0x1F64F) {	}
					else if (code >= 0x2700 && code <= 0x27BF) {	}
					else if (code >= 0x1F680 && code <= 0x1F6C0) {	}
					else if (code >= 0x1F300 && code <= 0x1F5FF) {	}
					else{
						var newStringLet = char.ConvertFromUtf32(code);
						int before = s.Length;
						s += newStringLet;
						if(s.Length > before + 1)
						{
							Debug.LogError("Warning the string increasd more than one character");
						}
					}
				}
				return s;
			}
		}
#endregion
		/// <summary>
		/// Old emoji are only queued for deletion here, not destroyed; Update applies both queues
		/// on the next frame.
		/// </summary>
		protected override void OnPopulateMesh(VertexHelper toFill)
		{
			activateTheese.Clear();
			DeactivateAllEmojiChildren (false);
			NewPopulate (toFill);
			CheckNeedsUpdate ();
		}

		public void CheckNeedsUpdate()
		{
			
		}
		/// <summary>
		/// Both return the character count of the last layout, which is of the placeholder string,
		/// so each emoji counts as one character.
		/// </summary>
		public int GetCharCnt()
		{
			return this.cachedTextGenerator.characterCount;
		}
		public int GetCharCntVis()
		{
			return this.cachedTextGenerator.characterCount;
		}
		void NewPopulate(VertexHelper toFill)
		{
			if (font == null)
				return;
			if (InputIsAppending)
				Debug.Log ("input is changing text ignore it ");
			if (_verbose)
				Debug.Log ("New populate");
			// We don't care if we the font Texture changes while we are doing our Update.
			// The end result of cachedTextGenerator will be valid for this instance.
			// Otherwise we could get issues with the resized font changing the volatile state while we are doing rebuild.
			m_DisableFontTextureRebuiltCallback = true;

			Vector2 extents = rectTransform.rect.size;

			var settings = GetGenerationSettings(extents);
			// The placeholder string is laid out instead of _text so that SetPositionOfEmojis can
			// pair quads with code points one to one.
			cachedTextGenerator.Populate(_textAsStringWithEmojisReplaced, settings);

			// Apply the offset to the vertices
			IList<UIVertex> verts = cachedTextGenerator.verts;
			Rect rect = this.rectTransform.rect;
			Vector2 bestAnchor = GetTextAnchorPivot(alignment);
			Vector2 vector2 = Vector2.zero;
			// The snap corner uses the right edge only when the pivot x is 1 and the bottom edge
			// only when the pivot y is 0; otherwise it uses the left and top edges.
			vector2.x = (bestAnchor.x != 1.0 ? rect.xMin : rect.xMax);
			vector2.y = (bestAnchor.y != 0.0 ? rect.yMax : rect.yMin);
			// bestPos is how far pixel snapping moves that corner; when it is zero, the second
			// loop skips the per-vertex offset.
			Vector2 bestPos = this.PixelAdjustPoint(vector2) - vector2;

			// Must run after Populate and before the copy loops, because it hides emoji glyphs by
			// zeroing the alpha of the vertices those loops read.
			SetPositionOfEmojis ();

			// The generator works in pixels; with pixelsPerUnit 2, a vertex at x 40 ends up at 20.
			float unitsPerPixel = 1 / pixelsPerUnit; 
			// The final four vertices, one quad, are never copied into the mesh.
			int vertCount = verts.Count - 4;


			toFill.Clear(); 
			if (bestPos != Vector2.zero) {

				for (int i = 0; i < vertCount; ++i) {
					// i & 3 is the vertex's slot in its quad: i = 6 gives 2, and the quad is
					// emitted once slot 3 is filled.
					int tempVertsIndex = i & 3; 
					m_TempVerts[tempVertsIndex] = verts[i];
					m_TempVerts[tempVertsIndex].position *= unitsPerPixel;
					m_TempVerts [tempVertsIndex].position.x += bestPos.x;
					m_TempVerts [tempVertsIndex].position.y += bestPos.y;
					if (tempVertsIndex == 3)
						toFill.AddUIVertexQuad (m_TempVerts);
				}

			} else {

				for (int i = 0; i < vertCount; ++i) {
					int tempVertsIndex = i & 3;
					m_TempVerts [tempVertsIndex] = verts [i];
					m_TempVerts [tempVertsIndex].position *= unitsPerPixel;
					if (tempVertsIndex == 3)
						toFill.AddUIVertexQuad (m_TempVerts);
				}

			}
			m_DisableFontTextureRebuiltCallback = false;
		}

		protected override void OnEnable()
		{
			
				base.OnEnable ();
				// Reading EmojiContainer creates the container if it is missing, so enabling
				// always leaves one active.
				EmojiContainer.gameObject.SetActive (true);

		}
		protected override void OnDisable()
		{
			
				base.OnDisable ();
			EmojiContainer.gameObject.SetActive (false);
		}
		/// <summary>
		/// Runs every frame to apply the queues filled during the last mesh rebuild.
		/// </summary>
		void Update()
		{
			RefreshEmojis ();

		}

		/// <summary>
		/// Emoji objects from the previous layout, destroyed by the next RefreshEmojis.
		/// </summary>
		List<GameObject> deleteTheese = new List<GameObject>(); 

		void RefreshEmojis()
		{ 
			
			foreach(var g in deleteTheese)
			{
				if (g == null)
					continue;
				// Destroy cannot be used outside play mode, so edit mode uses DestroyImmediate.
				if (!Application.isPlaying && Application.isEditor)
					DestroyImmediate (g);
				else
					Destroy (g);
			}
			deleteTheese.Clear ();
			// The null check also skips objects Unity has already destroyed. An exception for one
			// object is swallowed so that the rest are still activated.
			foreach (var g in activateTheese) {
				if (g == null)
					continue;
				try{
					if(g.GetComponent<Emoji>() != null)
					{
						g.GetComponent<Emoji>().UpdateContent();
					}
					g.SetActive (true);
				}
				catch
				{

				}
			}
			activateTheese.Clear ();
		}

		/// <summary>
		/// Only children that carry an Emoji component are touched. With allowDelete false, as
		/// OnPopulateMesh passes it, they are queued rather than destroyed.
		/// </summary>
		void DeactivateAllEmojiChildren(bool allowDelete)
		{ 
			deleteTheese.Clear ();
			for (int i = 0; i < EmojiContainer.childCount; i++) {
				var transform = EmojiContainer.GetChild (i);
				var emoji = transform.GetComponent<Emoji>();
				if (emoji != null) {
					if (allowDelete) {

						if (!Application.isPlaying && Application.isEditor) {
							Debug.Log ("Destroy 1");
							DestroyImmediate (transform.gameObject);
						} else {
							Debug.Log ("Destroy 2");
							Destroy (transform.gameObject);
						}

					} else {

						deleteTheese.Add (transform.gameObject);
					}
				}
			}
		}

		/// <summary>
		/// Emoji objects placed by the latest SetPositionOfEmojis, activated by the next
		/// RefreshEmojis.
		/// </summary>
		List<GameObject> activateTheese = new List<GameObject>();
		/// <summary>
		/// Returns the first Emoji child only while the container itself is inactive; otherwise
		/// Emoji.Create makes a new one under the container.
		/// </summary>
		Emoji GetEmoji()
		{
			for (int i = 0; i < EmojiContainer.childCount; i++) {
				if (_verbose)
					Debug.Log ("Reusing emoji");
				var transform = EmojiContainer.GetChild (i);
				var emoji = transform.GetComponent<Emoji>();
				if (emoji != null && emojiContainer.gameObject.activeSelf == false) {
					
					return emoji;
				}
			}
			return Emoji.Create (EmojiContainer);
		}


		/// <summary>
		/// Takes one quad of four vertices per code point of _text, which matches the layout
		/// because each emoji was laid out as a single placeholder char.
		/// </summary>
		void SetPositionOfEmojis()
		{
			IList<UIVertex> verts = cachedTextGenerator.verts;

			int charIndex = 0;
			int current = 0;
			var codePoints = _text.AsCodePoints ().SelectMany (c => (IsEmojiChar (c) || c <= 0xFFFF) ? new int[] { c } : new int[] { c, c }).ToArray ();

			float xOffset =0f;
			for (int i = 0; i < verts.Count; i++)
			{
				// current counts 0 to 3 within a quad, and only the quad's first vertex is
				// examined.
				if (current == 0)
				{
					UICharInfo charInfo = cachedTextGenerator.characters[current];
					// Once the code points run out, continue skips the counter update, so current
					// stays 0 and every later vertex is skipped.
					if (charIndex >= codePoints.Count ()) {
						continue;}
					var codePoint = codePoints [charIndex];

					xOffset += charInfo.charWidth;

					var v1 = verts [i].position * (1 / pixelsPerUnit);
					// i and i+2 are opposite corners, and Max/Min give the width and height
					// whatever their order.
					var v2 = verts [i + 2].position * (1 / pixelsPerUnit);

					// The quad stays in the layout but becomes fully transparent, and an Emoji
					// object is placed over it.
					if (UI.TextWithEmoji.IsEmojiChar(codePoint))
					{
						UIVertex uiv = verts[i];
						var col = (Color)uiv.color;
						col.a = 0;
						uiv.color = col;
						verts[i] = uiv;

						UIVertex uiv2 = verts[i + 1];
						uiv2.color = col;
						verts[i + 1] = uiv2;

						UIVertex uiv3 = verts[i + 2];
						uiv3.color = col;
						verts[i + 2] = uiv3;

						UIVertex uiv4 = verts[i + 3];
						uiv4.color = col;
						verts[i + 3] = uiv4;

						var emoji = GetEmoji ();

						activateTheese.Add (emoji.gameObject);

						emoji.SetEmoji (codePoint);
						 
						var rx = Mathf.Max (v1.x,v2.x) - Mathf.Min (v1.x,v2.x);
						var ry = Mathf.Max (v1.y,v2.y) - Mathf.Min (v1.y,v2.y);

						var rt = emoji.GetComponent<RectTransform> ();

						// The centre is taken from v1 as the top-left corner: v1 (10, 20) and v2
						// (30, 0) give rx 20, ry 20 and a centre of (20, 10), in the same units
						// as the mesh vertices.
						rt.localPosition = new Vector2(v1.x + rx/2, v1.y - ry/2);


						// The image is square and sized from the width only, so a 20 by 24 quad
						// gets a 20 by 20 image.
						rt.sizeDelta = new Vector2 (rx,rx);
						

					}
					else
					{
						UIVertex uiv = verts[i];
						Vector3 p = uiv.position;
						uiv.position = p;
						verts[i] = uiv;
					}
				}
				// After the vertex with current 3, the counter wraps to 0 and charIndex moves on
				// to the next code point.
				if (current++ >= 3) {
					current = 0;
					charIndex++;
				}
			}
		}

		/// <summary>
		/// Builds the mesh like NewPopulate but lays out _text directly, with no placeholder
		/// substitution and no emoji placement.
		/// </summary>
		void OrgPopulate(VertexHelper toFill)
		{
			if (font == null)
				return;

			// We don't care if we the font Texture changes while we are doing our Update.
			// The end result of cachedTextGenerator will be valid for this instance.
			// Otherwise we could get issues with the resized font changing the volatile state while we are doing rebuild.
			m_DisableFontTextureRebuiltCallback = true;

			Vector2 extents = rectTransform.rect.size;

			var settings = GetGenerationSettings(extents);
			cachedTextGenerator.Populate(_text, settings);

			// Apply the offset to the vertices
			IList<UIVertex> verts = cachedTextGenerator.verts;
			Rect rect = this.rectTransform.rect;
			Vector2 bestAnchor = GetTextAnchorPivot(alignment);
			Vector2 vector2 = Vector2.zero;
			vector2.x = (bestAnchor.x != 1.0 ? rect.xMin : rect.xMax);
			vector2.y = (bestAnchor.y != 0.0 ? rect.yMax : rect.yMin);
			Vector2 bestPos = this.PixelAdjustPoint(vector2) - vector2;

			float unitsPerPixel = 1 / pixelsPerUnit; 
			int vertCount = verts.Count - 4;


			toFill.Clear(); 
			if (bestPos != Vector2.zero) {

				for (int i = 0; i < vertCount; ++i) {
					int tempVertsIndex = i & 3; 
					m_TempVerts[tempVertsIndex] = verts[i];
					m_TempVerts[tempVertsIndex].position *= unitsPerPixel;
					m_TempVerts [tempVertsIndex].position.x += bestPos.x;
					m_TempVerts [tempVertsIndex].position.y += bestPos.y;
					if (tempVertsIndex == 3)
						toFill.AddUIVertexQuad (m_TempVerts);
				}

			} else {

				for (int i = 0; i < vertCount; ++i) {
					int tempVertsIndex = i & 3;
					m_TempVerts [tempVertsIndex] = verts [i];
					m_TempVerts [tempVertsIndex].position *= unitsPerPixel;
					if (tempVertsIndex == 3)
						toFill.AddUIVertexQuad (m_TempVerts);
				}

			}
			m_DisableFontTextureRebuiltCallback = false;
		}
	}
}
