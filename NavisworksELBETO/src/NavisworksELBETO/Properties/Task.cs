namespace NavisworksELBETO.Properties
{
    /// <summary>
    /// The plug-in's settings, with their defaults.
    /// </summary>
    internal sealed class Task
    {
        public static Task Default { get; } = new Task();

        /// <summary>
        /// The folder, inside the output folder, that holds the model JSON.
        /// </summary>
        public string strAssetPath = "Asset";

        /// <summary>
        /// The model JSON's file name.
        /// </summary>
        public string strModeTransPath = "ModelTrans.json";
    }
}
