/*
 * Picks which emoji source turns a character into a texture, based on the running platform and the
 * settings on a scene component. The component stores itself in the static instance field. The
 * static properties read its flags, and when no instance exists they fall back to defaults: custom
 * pack off, no TTF path, iOS emoji on. Load tries the sources in a fixed order: the custom pack
 * first, then Android and iPhone players outside the editor, then the macOS editor or player.
 * Anything left over gets null.
 */
using UnityEngine;

namespace Elnonia.EmojiAssist
{
    public class EmojiResources : MonoBehaviour
    {
        // Singleton
        public static EmojiResources instance;

        /// <summary>
        /// When set, this outranks every platform source in Load, including the editor.
        /// </summary>
        public bool useCustomEmojiPack;
        public bool customEmojiPackInstalled;
        public bool useIOSEmojis = true;
        /// <summary>
        /// An empty path means the custom pack is not treated as TTF.
        /// </summary>
        public string customPackTTFFile = string.Empty;

        private EmojiResources()
        {
            instance = this; 
        }

        private void Awake()
        {
            // Awake runs when Unity loads the component, so from then on the static properties see
            // this object's inspector values.
            instance = this;
        }

        // get state of custom emoji 
        public static bool UseCustomEmojiPack {
            get {
                if (EmojiResources.instance == null) {
                    return false;
                }
                return instance.useCustomEmojiPack;               
            }
        }
        /// <summary>
        /// Gets the path to any custom emoji ttf.
        /// </summary>
        /// <value>
        /// TTF path for OS
        /// </value>
        public static string CustomPackTTFFile {
            get {
                if (EmojiResources.instance == null) {
                    return string.Empty;
                }
                return instance.customPackTTFFile;
            }
        }
        /// <summary>
        /// Gets if the custom pack is in TTF format.
        /// </summary>
        /// <value>
        /// true if is ttf
        /// </value>
        public static bool CustomPackIsTTF {
            get {
                if (EmojiResources.instance == null) {
                    return false;
                }
                // A null path and an empty path both count as not TTF.
                return !string.IsNullOrEmpty(instance.customPackTTFFile);
            }
        }
        /// <summary>
        /// Gets a value indicating whether this <see cref="EmojiResources"/> use win emojis.
        /// </summary>
        /// <value>
        /// <c>true</c> if use win emojis; otherwise, <c>false</c>.
        /// </value>
        // get state of windows emoji
        public static bool UseWinEmojis {
            get {            
                // With no instance, UseCustomEmojiPack is false, so the Windows platform check
                // alone decides.
                return (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer) 
                         && !UseCustomEmojiPack;
            }
        }
        // use os emoji
        public static bool UseIOSEmojis {
            get {
                // Only an iPhone player qualifies. There, Apple emoji stay on by default unless an
                // instance turns them off.
                if (Application.platform != RuntimePlatform.IPhonePlayer) return false;
                bool usingAppleEmoji = true;
                if (instance != null) {
                    usingAppleEmoji = instance.useIOSEmojis;
                }
                return usingAppleEmoji;
            }
        }
        /// <summary>
        /// Gets a value indicating whether this <see cref="EmojiResources"/> is using OSX.
        /// </summary>
        /// <value>
        /// <c>true</c> if is using editor or starndalone app OSX; otherwise, <c>false</c>.
        /// </value>
        // get state of OSX emoji  
        public static bool IsOSXEditorOrOSXApp {
            get {
                // The editor counts only when isEditor holds and the platform is OSXEditor. A
                // standalone macOS player counts on its platform alone.
                bool isOSXEditorOrOSXApp = (Application.isEditor && Application.platform == RuntimePlatform.OSXEditor) || 
                    Application.platform == RuntimePlatform.OSXPlayer;
                return isOSXEditorOrOSXApp;
            }
        }
        /// <summary>
        /// Gets a value indicating whether this <see cref="EmojiResources"/> is using windows.
        /// </summary>
        /// <value>
        /// <c>true</c> if is using editor or starndalone app windows; otherwise, <c>false</c>.
        /// </value>
        // get state of windows emoji
        public static bool ISWinEditorOrWinApp {
            get {
                bool isWinEditorOrWinApp = (Application.isEditor && Application.platform == RuntimePlatform.WindowsEditor)
                         || Application.platform == RuntimePlatform.WindowsPlayer;
                return isWinEditorOrWinApp;
            }
        }
        /// <summary>
        /// Gets a value indicating whether this <see cref="EmojiResources"/> uses android emojis.
        /// </summary>
        /// <value>
        /// <c>true</c> if running on android without a custom emoji pack; otherwise, <c>false</c>.
        /// </value>
        // get state of android emoji
        public static bool UseAndroidEmojis {
            get {
                return Application.platform == RuntimePlatform.Android && !UseCustomEmojiPack;
            }
        }
      
        // get the glyph texture for a character
        public static Texture2D Load(string ch, int codePoint) {        
            // The custom pack is passed the TTF path, which may be empty when the pack is not in
            // TTF form.
            if (UseCustomEmojiPack) {
                return CustomEmojiPack.GetGlyphForChar(ch, CustomPackTTFFile);
            }
            // Both mobile branches also require a non-editor run, so editor sessions reach the
            // desktop checks below.
            if (UseAndroidEmojis && !Application.isEditor) {
                return AndroidEmoji.GetGlyphForChar(ch, 0);
            }
            
            if (UseIOSEmojis && !Application.isEditor) {
                return AppleEmojiFont.GetGlyphForChar(ch, 26);
            }
            
            // Windows gets no texture from this method: it logs an error and falls through to
            // return null.
            if (ISWinEditorOrWinApp) {
                Debug.LogError("cannot resolve emoji for this platform");
            }
            else if (IsOSXEditorOrOSXApp) {
                return OSXEmoji.GetGlyphForChar(ch, 0);
            }
            return null;
        }
    }
}
