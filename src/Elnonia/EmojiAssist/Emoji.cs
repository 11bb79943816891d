/*
 * A UI component that shows one emoji: Create builds a child object under a given rect, SetEmoji
 * stores a code point, and UpdateContent looks up its texture, activates the object and puts the
 * texture on a RawImage.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elnonia.EmojiAssist
{
    public class Emoji : MonoBehaviour
    {
        public int codePoint = 0xFFFD;



		/// <summary>
		/// Adds a RawImage the first time it is read, so objects made by Create get one on their
		/// first UpdateContent.
		/// </summary>
		RawImage rawImg
		{
			get
			{
				var img = GetComponent<RawImage>();
				if (img == null)
				{
					img = gameObject.AddComponent<RawImage>();
				}
				return img;
			}
		}

		public void UpdateContent()
		{
			string str = char.ConvertFromUtf32(codePoint);

            var tex = EmojiResources.Load(str, codePoint);
			

			gameObject.SetActive(true);
            rawImg.texture = tex;
        }

        public void SetEmoji(int codePoint)
        {
            this.codePoint = codePoint;
        }

        public static Emoji Create(RectTransform rectTransform)
        {
            var em = new GameObject("Emoji");
            var rt = em.AddComponent<RectTransform>();
            em.GetComponent<RectTransform>().SetParent(rectTransform, false);
            em.AddComponent<CanvasRenderer>();
            var emoject = em.AddComponent<Emoji>();
            return emoject;

        }
    }
}
