// Replacement of NControl written for this project (the package is not served by the registry): the drawn-view contract (GettingStartedView imports NControl.Interfaces).
using NGraphics;

namespace NControl.Interfaces
{
    /// <summary>What a renderer needs of a drawn view: draw it onto a canvas, and be told to redraw.</summary>
    public interface IDrawable
    {
        void Draw(ICanvas canvas, Rect rect);

        void Invalidate();
    }
}
