/*
 * Value-type complex arithmetic: each operator and PoweredE returns a new number and leaves its
 * operands unchanged.
 */
using System;

namespace SoundAnalysis
{
    /// <summary>
    /// The complex number of FftAlgorithm (a struct: padded slots stay default).
    /// </summary>
    public struct ComplexNumber
    {
        public double Re;
        public double Im;

        /// <summary>
        /// Builds a purely real number, such as a sample value with Im 0.
        /// </summary>
        public ComplexNumber(double re)
        {
            Re = re;
            Im = 0;
        }

        public ComplexNumber(double re, double im)
        {
            Re = re;
            Im = im;
        }

        public ComplexNumber PoweredE()
        {
            // e^(re + i im) = e^re (cos im + i sin im)
            double length = Math.Exp(Re);
            // Example: Re 0 and Im π give about (-1, 0).
            return new ComplexNumber(length * Math.Cos(Im), length * Math.Sin(Im));
        }

        public double AbsPower2()
        {
            // Squared magnitude without the square root: (3, 4) gives 25, not 5.
            return Re * Re + Im * Im;
        }

        public static ComplexNumber operator *(ComplexNumber a, ComplexNumber b)
        {
            // Example: (1 + 2i)(3 + 4i) gives (3 - 8) + (4 + 6)i, which is -5 + 10i.
            return new ComplexNumber(a.Re * b.Re - a.Im * b.Im, a.Re * b.Im + a.Im * b.Re);
        }

        public static ComplexNumber operator +(ComplexNumber a, ComplexNumber b)
        {
            return new ComplexNumber(a.Re + b.Re, a.Im + b.Im);
        }

        public static ComplexNumber operator -(ComplexNumber a, ComplexNumber b)
        {
            return new ComplexNumber(a.Re - b.Re, a.Im - b.Im);
        }
    }
}
