/*
 * Wraps a single view so the user can zoom it by pinching, move it by panning, and switch between
 * normal and four-fold zoom by double-tapping. The three handlers share currentScale and the
 * offsets xOffset and yOffset. Each gesture applies translation relative to the stored offsets and
 * writes the final translation back when it completes. The next gesture therefore continues from
 * where the last one left the content.
 */
namespace ELNORO.Ralvavex.Controls
{
    public class PinchToZoomContainer : ContentView
    {
        const double MinScale = 1;

        const double MaxScale = 4;

        double startScale, currentScale, xOffset, yOffset;

        public PinchToZoomContainer()
        {
            var pinchGesture = new PinchGestureRecognizer();
            pinchGesture.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinchGesture);

            var panGesture = new PanGestureRecognizer();
            panGesture.PanUpdated += OnPanUpdated;
            GestureRecognizers.Add(panGesture);

            var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 2 };
            tapGesture.Tapped += OnTapped;
            GestureRecognizers.Add(tapGesture);
        }

        void OnTapped(object sender, EventArgs e)
        {
            // A double tap on zoomed content animates it back to scale 1 and zero translation over
            // 250 ms and clears the stored offsets. Otherwise it animates to MaxScale without
            // changing the translation.
            if (Content.Scale > MinScale)
            {
                currentScale = MinScale;
                xOffset = yOffset = 0;
                Content.ScaleTo(MinScale, 250, Easing.CubicInOut);
                Content.TranslateTo(0, 0, 250, Easing.CubicInOut);
            }
            else
            {
                currentScale = MaxScale;
                AnchorX = AnchorY = 0.5;
                Content.ScaleTo(MaxScale, 250, Easing.CubicInOut);
            }
        }

        void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    // Panning is bounded by the content's own size. For example, with a 300-wide
                    // view TranslationX stays within -300 to 300, counted from the offset stored
                    // at the end of the previous gesture.
                    var maxTranslationX = Content.Width;
                    var maxTranslationY = Content.Height;

                    Content.TranslationX = Math.Clamp(xOffset + e.TotalX, -maxTranslationX, maxTranslationX);
                    Content.TranslationY = Math.Clamp(yOffset + e.TotalY, -maxTranslationY, maxTranslationY);
                    break;

                case GestureStatus.Completed:
                    xOffset = Content.TranslationX;
                    yOffset = Content.TranslationY;
                    break;
            }
        }

        void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            switch (e.Status)
            {
                case GestureStatus.Started:
                    // The anchor is moved to the top-left corner, so scaling grows the content
                    // right and down from that corner. The translation computed below then shifts
                    // it toward the pinch origin.
                    startScale = Content.Scale;
                    Content.AnchorX = 0;
                    Content.AnchorY = 0;
                    break;

                case GestureStatus.Running:
                    // e.Scale is the change since the previous update, so an update with e.Scale
                    // 1.1 and startScale 2 adds 0.2. The result is floored at MinScale.
                    currentScale += (e.Scale - 1) * startScale;
                    currentScale = Math.Max(MinScale, currentScale);

                    // The ScaleOrigin is in relative coordinates to the wrapped user interface element,
                    // so get the X pixel coordinate.
                    var renderedX = (Content.X + xOffset) / Width;
                    var deltaX = Width / (Content.Width * startScale);

                    // The ScaleOrigin is in relative coordinates to the wrapped user interface element,
                    // so get the Y pixel coordinate.
                    var renderedY = (Content.Y + yOffset) / Height;
                    var deltaY = Height / (Content.Height * startScale);

                    // Shifts the content by how far the pinch origin lies from the content's
                    // rendered position, scaled by the growth since the gesture started. The
                    // clamps that follow keep translation between -size × (scale − 1) and 0. For
                    // example, at scale 2 with 300-wide content, TranslationX stays within -300 to
                    // 0.
                    var targetX = xOffset - (e.ScaleOrigin.X - renderedX) * deltaX * Content.Width * (currentScale - startScale);
                    var targetY = yOffset - (e.ScaleOrigin.Y - renderedY) * deltaY * Content.Height * (currentScale - startScale);

                    // Apply translation based on the change in origin.
                    Content.TranslationX = Math.Clamp(targetX, -Content.Width * (currentScale - 1), 0);
                    Content.TranslationY = Math.Clamp(targetY, -Content.Height * (currentScale - 1), 0);

                    // Apply scale factor.
                    Content.Scale = currentScale;
                    break;

                case GestureStatus.Completed:
                    xOffset = Content.TranslationX;
                    yOffset = Content.TranslationY;
                    break;
            }
        }
    }
}
