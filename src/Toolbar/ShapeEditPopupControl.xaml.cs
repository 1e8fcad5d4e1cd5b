namespace PAShell.Toolbar
{
    /// <summary>
    /// Context toolbar for shapes: fill and line colour, the shape controls and the object section.
    /// </summary>
    public partial class ShapeEditPopupControl : EditToolbar
    {
        public ShapeEditPopupControl()
        {
            InitializeComponent();
        }
    }
}
