// Stand-in for Infragistics.Win.UltraWinScrollBar, written for this project from its callers; it is
// not the vendor's library. The scroll bar look is kept as plain styling properties.
namespace Infragistics.Win.UltraWinScrollBar
{
    public class ScrollBarLook
    {
        public Appearance Appearance { get; set; }
        public Appearance AppearanceHorizontal { get; set; }
        public Appearance AppearanceVertical { get; set; }
        public Appearance TrackAppearanceHorizontal { get; set; }
        public Appearance TrackAppearanceVertical { get; set; }
    }
}
