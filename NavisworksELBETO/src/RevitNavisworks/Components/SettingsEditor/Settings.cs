namespace RevitNavisworks.Components.SettingsEditor
{
    public static class Settings
    {
        /// <summary>
        /// Elements whose bounding box holds no more than this volume (model units cubed) are not exported.
        /// </summary>
        public static double MinimumSizeMetric = 0;
    }
}
