// Replacement of NControl.Abstractions written for this project (the package is not served by the registry): the drawn view.
using System.Collections.Generic;
using NGraphics;
using Point = NGraphics.Point;
using Rect = NGraphics.Rect;
using Xamarin.Forms;

namespace NControl.Abstractions
{
    /// <summary>
    /// View drawn by its Draw method. There is no renderer here: Invalidate draws the view, once it has a
    /// size, onto a RecordingCanvas kept as LastDrawing. The touch methods are what a renderer calls with
    /// the touched points; they return whether the view handled the touch.
    /// </summary>
    public class NControlView : ContentView
    {
        /// <summary>What the last Invalidate drew, or null when the view had no size yet.</summary>
        public RecordingCanvas LastDrawing { get; private set; }

        public virtual void Draw(ICanvas canvas, Rect rect)
        {
        }

        public void Invalidate()
        {
            if (Width <= 0 || Height <= 0)
                return;

            var canvas = new RecordingCanvas();
            Draw(canvas, new Rect(0, 0, Width, Height));
            LastDrawing = canvas;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            Invalidate();
        }

        public virtual bool TouchesBegan(IEnumerable<Point> points) => false;

        public virtual bool TouchesMoved(IEnumerable<Point> points) => false;

        public virtual bool TouchesEnded(IEnumerable<Point> points) => false;

        public virtual bool TouchesCancelled(IEnumerable<Point> points) => false;
    }
}
