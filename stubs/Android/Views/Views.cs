// Stands in for Android.Views (Mono.Android): views that keep what they are given (children, text,
// colours, background, layout parameters), measured by their content, drawn nowhere.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public enum MeasureSpecMode
    {
        AtMost = int.MinValue,
        Unspecified = 0,
        Exactly = 0x40000000,
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        Outside = 4,
    }

    public interface IViewParent
    {
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEventActions Action { get; private set; }

        public float RawX { get; private set; }

        public float RawY { get; private set; }

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
        {
            // DownTime, eventTime and metaState are dropped; only the action and the raw position
            // are kept, with no X or Y as Android gives.
            return new MotionEvent { Action = action, RawX = x, RawY = y };
        }
    }

    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        /// <summary>
        /// Defaults to 0 here, where Android's default is NO_ID (-1), so FindViewById(0) finds the
        /// first view without an id, where Android returns null.
        /// </summary>
        public int Id { get; set; }

        public Drawable Background { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public ViewStates Visibility { get; set; }

        public IViewParent Parent { get; internal set; }

        public int PaddingLeft { get; private set; }

        public int PaddingTop { get; private set; }

        public int PaddingRight { get; private set; }

        public int PaddingBottom { get; private set; }

        public int MeasuredWidth { get; private set; }

        public int MeasuredHeight { get; private set; }

        public int Left { get; private set; }

        public int Top { get; private set; }

        public int Right { get; private set; }

        public int Bottom { get; private set; }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        /// <summary>Exact specs give that size; the others give the content's size plus padding (capped by AtMost).</summary>
        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var (width, height) = Visibility == ViewStates.Gone ? (0, 0) : MeasureContent();
            MeasuredWidth = Resolve(widthMeasureSpec, width + PaddingLeft + PaddingRight);
            MeasuredHeight = Resolve(heightMeasureSpec, height + PaddingTop + PaddingBottom);
        }

        private static int Resolve(int spec, int wanted)
        {
            int size = MeasureSpec.GetSize(spec);
            return MeasureSpec.GetMode(spec) switch
            {
                MeasureSpecMode.Exactly => size,
                MeasureSpecMode.AtMost => Math.Min(size, wanted),
                _ => wanted,
            };
        }

        protected virtual (int Width, int Height) MeasureContent()
        {
            return (0, 0);
        }

        /// <summary>
        /// Only stores the bounds; Android's layout also calls onLayout, so children here are never
        /// positioned.
        /// </summary>
        public void Layout(int l, int t, int r, int b)
        {
            Left = l;
            Top = t;
            Right = r;
            Bottom = b;
        }

        /// <summary>
        /// Draws only the background; no text, image or other content is drawn.
        /// </summary>
        public virtual void Draw(Canvas canvas)
        {
            Background?.Draw(canvas);
        }

        /// <summary>
        /// Always false: there is no touch listener or touch handling here.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            return false;
        }

        public T FindViewById<T>(int id) where T : View
        {
            return FindView(id) as T;
        }

        internal virtual View FindView(int id)
        {
            return Id == id ? this : null;
        }

        public static class MeasureSpec
        {
            private const int ModeMask = unchecked((int)0xC0000000);

            public static int MakeMeasureSpec(int size, MeasureSpecMode mode)
            {
                return (size & ~ModeMask) | ((int)mode & ModeMask);
            }

            public static MeasureSpecMode GetMode(int measureSpec)
            {
                return (MeasureSpecMode)(measureSpec & ModeMask);
            }

            public static int GetSize(int measureSpec)
            {
                return measureSpec & ~ModeMask;
            }
        }
    }

    public class ViewGroup : View, IViewParent
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount => _children.Count;

        public bool DisallowInterceptTouchEvent { get; private set; }

        public View GetChildAt(int index)
        {
            return index >= 0 && index < _children.Count ? _children[index] : null;
        }

        public void AddView(View child)
        {
            if (child.Parent != null)
            {
                // Android throws Java.Lang.IllegalStateException with a similar message; this stub
                // throws InvalidOperationException.
                throw new InvalidOperationException("The specified child already has a parent.");
            }
            child.LayoutParameters ??= new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            child.Parent = this;
            _children.Add(child);
        }

        public void RemoveView(View child)
        {
            if (_children.Remove(child))
            {
                child.Parent = null;
            }
        }

        /// <summary>Kept here and passed up to the parents, as on Android.</summary>
        public void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
            DisallowInterceptTouchEvent = disallowIntercept;
            Parent?.RequestDisallowInterceptTouchEvent(disallowIntercept);
        }

        /// <summary>Children are stacked from top to bottom.</summary>
        protected override (int Width, int Height) MeasureContent()
        {
            int width = 0;
            int height = 0;
            foreach (var child in _children)
            {
                // Every ViewGroup, a LinearLayout too (horizontal by default on Android), stacks
                // its children vertically here. Each child is measured with an Unspecified spec,
                // so its LayoutParameters play no part.
                child.Measure(0, 0);
                width = Math.Max(width, child.MeasuredWidth);
                height += child.MeasuredHeight;
            }
            return (width, height);
        }

        public override void Draw(Canvas canvas)
        {
            base.Draw(canvas);
            foreach (var child in _children.Where(c => c.Visibility == ViewStates.Visible))
            {
                child.Draw(canvas);
            }
        }

        internal override View FindView(int id)
        {
            return base.FindView(id) ?? _children.Select(c => c.FindView(id)).FirstOrDefault(v => v != null);
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public MarginLayoutParams(LayoutParams source) : base(source.Width, source.Height)
            {
                if (source is MarginLayoutParams margins)
                {
                    SetMargins(margins.LeftMargin, margins.TopMargin, margins.RightMargin, margins.BottomMargin);
                }
            }

            public int LeftMargin { get; private set; }

            public int TopMargin { get; private set; }

            public int RightMargin { get; private set; }

            public int BottomMargin { get; private set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }
    }
}
