namespace JALNENIA.BIM.RevitCommonLib.Properties {
    /// <summary>
    ///   The library's images (Resources.resx); the pictures are blank placeholders.
    /// </summary>
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("JALNENIA.BIM.RevitCommonLib.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap _32 {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("_32")));
            }
        }
    }
}
