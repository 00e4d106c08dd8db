/*
 * Holds View helpers: one sets a striped background chosen from a sample's matrices, and two show
 * or hide a view with slide and fade animations. SlideUp uses a property animator and sets the
 * view to Gone when it finishes. SlideDown uses a classic view animation set. A nested listener
 * relays animation callbacks as a C# event tagged with a string.
 */
using Android.Views;
using Android.Views.Animations;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.Extensions;
using System;
using System.Collections.Generic;

namespace NorviZo.Android.Views.Extensions
{
    public static class ViewExtension
    {
        private const int DefaultDuration = 300;

        /// <summary>
        /// Two or more matrices give the white stripe. A single soil matrix gives green and a
        /// single water matrix gives the default stripe. A null list, an empty list or one matrix
        /// of any other type leaves the current background unchanged.
        /// </summary>
        public static void ApplySampleType(this View view, List<Matrix> matrices)
        {
            var resId = 0;
            if(matrices != null)
            {
                if(matrices.Count >= 2)
                {
                    resId = Resource.Drawable.Bg_StripeRound_White;
                }
                else if(matrices.Count == 1)
                {
                    var matrix = matrices[0];
                    var category = matrix.GetMatrixType();
                    if(category == MatrixType.Soil)
                    {
                        resId = Resource.Drawable.Bg_StripeRound_Green;
                    }
                    else if(category == MatrixType.Water)
                    {
                        resId = Resource.Drawable.Bg_StripeRound;
                    }
                }

                if(resId > 0)
                {
                    view.SetBackgroundResource(resId);
                }
            }
        }

        #region Visibility

        public static void SlideUp(this View view)
        {
            SlideUp(view, DefaultDuration);
        }

        public static void SlideUp(this View view, int duration)
        {
            // Alpha is reset first, so a view left faded by an earlier call still animates from
            // fully visible.
            view.Alpha = 1;
            // The view moves down by its own height while fading out, then becomes Gone. If it has
            // not been laid out yet, its Height is 0 and it only fades.
            view.Animate().TranslationY(view.Height).Alpha(0).SetDuration(duration)
                .WithEndAction(new Java.Lang.Runnable(() => view.Visibility = ViewStates.Gone));
        }

        public static void SlideDown(this View view)
        {
            // Made visible before animating so the fade-in can be seen.
            view.Visibility = ViewStates.Visible;
            // A view animation changes only how the view is drawn, not its layout position.
            // FillAfter keeps the final offset of one view height after the 300 ms run.
            var animationSlide = new TranslateAnimation(0, 0, 0, view.Height)
            {
                Duration = DefaultDuration,
                FillAfter = true
            };

            var animationFade = new AlphaAnimation(0, 1)
            {
                Duration = DefaultDuration,
            };

            // True makes both animations share one interpolator.
            AnimationSet animationSet = new AnimationSet(true);
            animationSet.AddAnimation(animationSlide);
            animationSet.AddAnimation(animationFade);
            view.StartAnimation(animationSet);
        }

        /// <summary>
        /// Forwards each animation callback to AnimationEvent, tagging it "Start", "Repeat" or
        /// "End".
        /// </summary>
        internal class AnimationListener : Java.Lang.Object, Animation.IAnimationListener
        {
            public event EventHandler<AnimationArgs> AnimationEvent;

            public void OnAnimationEnd(Animation animation)
            {
                AnimationEvent?.Invoke(this, new AnimationArgs(animation, "End"));
            }

            public void OnAnimationRepeat(Animation animation)
            {
                AnimationEvent?.Invoke(this, new AnimationArgs(animation, "Repeat"));
            }

            public void OnAnimationStart(Animation animation)
            {
                AnimationEvent?.Invoke(this, new AnimationArgs(animation, "Start"));
            }
        }

        internal class AnimationArgs : EventArgs
        {
            public Animation Animation { get; set; }

            public string AnimationEvent { get; set; }

            public AnimationArgs(Animation animation, string animEvent)
            {
                this.Animation = animation;
                this.AnimationEvent = animEvent;
            }
        }

        #endregion
    }
}
