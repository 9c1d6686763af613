namespace JALNENIA.BIM.RevitCommonLib
{
    public static class App
    {
        /// <summary>
        /// The first level row LzDataGridViewLevel checks; rows above it are fixed ones.
        /// </summary>
        public static int levelDisplayedIndex = 0;
    }
}
