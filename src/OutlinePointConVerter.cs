namespace PAShell
{
    public static class OutlinePointConVerter
    {
        public static int ConvertOutlineString2Int(string item)
        {
            return Toolbar.ShapeEditControl.ConvertOutlineString2Int(item);
        }
    }
}
