// Part of the stand-in for DOTween (DG.Tweening), written for this project: ease types and their curves.
using System;

namespace DG.Tweening
{
    /// <summary>Ease curves, in DOTween's order (so serialized values keep their meaning).</summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce,
        Flash, InFlash, OutFlash, InOutFlash
    }

    /// <summary>Maps a normalized time (0..1) to an eased one; 0 maps to 0 and 1 to 1 (Back and Elastic overshoot between).</summary>
    internal static class EaseCurve
    {
        /// <summary>
        /// Back is fixed here, so every Back ease uses 1.70158. DOTween instead takes this value
        /// per tween from the overshoot given to SetEase, which defaults to 1.70158.
        /// </summary>
        const double HalfPi = Math.PI / 2, TwoPi = Math.PI * 2, Back = 1.70158;

        internal static float Evaluate(Ease ease, float time)
        {
            double t = time;
            switch (ease)
            {
                // Flash gives a linear curve here, and InFlash, InOutFlash and OutFlash give the
                // quad curves. DOTween's Flash eases instead make the value flash back and forth a
                // number of times set by the overshoot.
                case Ease.Linear: case Ease.Flash: return time;
                case Ease.InSine: return (float)(1 - Math.Cos(t * HalfPi));
                case Ease.OutSine: return (float)Math.Sin(t * HalfPi);
                case Ease.InOutSine: return (float)(-0.5 * (Math.Cos(Math.PI * t) - 1));
                case Ease.InQuad: case Ease.InFlash: return In(t, 2);
                case Ease.InOutQuad: case Ease.InOutFlash: return InOut(t, 2);
                case Ease.InCubic: return In(t, 3);
                case Ease.OutCubic: return Out(t, 3);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return In(t, 4);
                case Ease.OutQuart: return Out(t, 4);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return In(t, 5);
                case Ease.OutQuint: return Out(t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return t <= 0 ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t >= 1 ? 1f : (float)(1 - Math.Pow(2, -10 * t));
                case Ease.InOutExpo:
                    if (t <= 0 || t >= 1) return time;
                    return (float)(t < 0.5 ? Math.Pow(2, 20 * t - 10) / 2 : 1 - Math.Pow(2, -20 * t + 10) / 2);
                case Ease.InCirc: return (float)(1 - Math.Sqrt(Math.Max(0, 1 - t * t)));
                case Ease.OutCirc: return (float)Math.Sqrt(Math.Max(0, 1 - (t - 1) * (t - 1)));
                case Ease.InOutCirc:
                    return (float)(t < 0.5 ? (1 - Math.Sqrt(Math.Max(0, 1 - 4 * t * t))) / 2 : (Math.Sqrt(Math.Max(0, 1 - Math.Pow(-2 * t + 2, 2))) + 1) / 2);
                case Ease.InBack: return (float)((Back + 1) * t * t * t - Back * t * t);
                case Ease.OutBack: { double u = t - 1; return (float)(1 + (Back + 1) * u * u * u + Back * u * u); }
                case Ease.InOutBack:
                    {
                        const double c = Back * 1.525;
                        return (float)(t < 0.5 ? Math.Pow(2 * t, 2) * ((c + 1) * 2 * t - c) / 2 : (Math.Pow(2 * t - 2, 2) * ((c + 1) * (t * 2 - 2) + c) + 2) / 2);
                    }
                case Ease.InElastic:
                    if (t <= 0 || t >= 1) return time;
                    return (float)(-Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1 - 0.075) * TwoPi / 0.3));
                case Ease.OutElastic:
                    if (t <= 0 || t >= 1) return time;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * TwoPi / 0.3) + 1);
                case Ease.InOutElastic:
                    {
                        if (t <= 0 || t >= 1) return time;
                        const double p = 0.45, s = p / 4;
                        double u = 2 * t - 1;
                        return (float)(u < 0 ? -0.5 * Math.Pow(2, 10 * u) * Math.Sin((u - s) * TwoPi / p)
                                             : 0.5 * Math.Pow(2, -10 * u) * Math.Sin((u - s) * TwoPi / p) + 1);
                    }
                case Ease.InBounce: return 1f - BounceOut(1 - t);
                case Ease.OutBounce: return BounceOut(t);
                case Ease.InOutBounce: return (float)(t < 0.5 ? (1 - BounceOut(1 - 2 * t)) / 2 : (1 + BounceOut(2 * t - 1)) / 2);
                default: return Out(t, 2); // Unset and OutQuad/OutFlash: DOTween's default ease is OutQuad
            }
        }

        static float In(double t, int p) { return (float)Math.Pow(t, p); }
        static float Out(double t, int p) { return (float)(1 - Math.Pow(1 - t, p)); }
        static float InOut(double t, int p) { return (float)(t < 0.5 ? Math.Pow(2, p - 1) * Math.Pow(t, p) : 1 - Math.Pow(-2 * t + 2, p) / 2); }
        static float BounceOut(double t)
        {
            const double n = 7.5625, d = 2.75;
            if (t < 1 / d) return (float)(n * t * t);
            if (t < 2 / d) { t -= 1.5 / d; return (float)(n * t * t + 0.75); }
            if (t < 2.5 / d) { t -= 2.25 / d; return (float)(n * t * t + 0.9375); }
            t -= 2.625 / d; return (float)(n * t * t + 0.984375);
        }
    }
}
