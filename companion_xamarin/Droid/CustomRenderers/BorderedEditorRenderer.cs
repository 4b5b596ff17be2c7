using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(companion_xamarin.CustomViews.BorderedEditor), typeof(companion_xamarin.Droid.CustomRenderers.BorderedEditorRenderer))]

namespace companion_xamarin.Droid.CustomRenderers
{

    public class BorderedEditorRenderer : EditorRenderer
    {
        public BorderedEditorRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);
            // Runs only on first attachment, so the background is not rebuilt when the element is
            // replaced.
            if (e.OldElement == null)
            {
                //the first two floats are for top left radius, second two for top right radius, third two for bottom right, final two for bottom left
                float[] radii = new float[] { 30, 30, 30, 30, 30, 30, 30, 30 };
                // Passed as the inner radii with a null inset, so the shape is drawn as a rounded
                // outline only.
                float[] edges = new float[] { 30, 30, 30, 30, 30, 30, 30, 30 };
                // Stroke style draws just the grey border and leaves the inside unpainted.
                var editText = Control;
                //if transparent in visual studio, still need to provide background color
                editText.Background = new ShapeDrawable(new Android.Graphics.Drawables.Shapes.RoundRectShape(radii, null, edges))
                {
                    Paint = { Color = Android.Graphics.Color.LightGray }//border gray
                };
                ((ShapeDrawable)editText.Background).Paint.SetStyle(Paint.Style.Stroke);
                //if transparent in visual studio, set inner padding of Android
                ((ShapeDrawable)editText.Background).SetPadding(20, 20, 20, 20);
            }
        }
    }
}
