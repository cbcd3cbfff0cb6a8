/*
 * Starts and stops a from/to double animation on a dependency property of any Animatable, with a
 * caller-chosen duration and repeat behaviour.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;

namespace iCareFone4SocialApp.Helpers
{
    public class AnimationHelper
    {
        public static void StartDoubleAnimation(Animatable animatable, DependencyProperty dp, double from, double to, TimeSpan ts, RepeatBehavior repeatBehavior)
        {
            DoubleAnimation doubleAnimation = new DoubleAnimation();
            doubleAnimation.From = from;
            doubleAnimation.To = to;
            doubleAnimation.Duration = new Duration(ts);
            doubleAnimation.RepeatBehavior = repeatBehavior;
            // With the default handoff, this replaces any animation already running on the same
            // property.
            animatable.BeginAnimation(dp, doubleAnimation);
        }
        public static void StopDoubleAnimation(Animatable animatable, DependencyProperty dp)
        {
            // Passing null removes the animation, and the property goes back to its base,
            // non-animated value.
            animatable.BeginAnimation(dp, null);
        }
    }
}
