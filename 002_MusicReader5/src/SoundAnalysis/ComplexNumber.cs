// The complex number of FftAlgorithm (a struct: padded slots stay default): issue 10 fills its arithmetic.
using System;

namespace SoundAnalysis
{
    public struct ComplexNumber
    {
        public double Re;
        public double Im;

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
            throw new NotImplementedException("issue 10: ComplexNumber.PoweredE");
        }

        public double AbsPower2()
        {
            throw new NotImplementedException("issue 10: ComplexNumber.AbsPower2");
        }

        public static ComplexNumber operator *(ComplexNumber a, ComplexNumber b)
        {
            throw new NotImplementedException("issue 10: ComplexNumber *");
        }

        public static ComplexNumber operator +(ComplexNumber a, ComplexNumber b)
        {
            throw new NotImplementedException("issue 10: ComplexNumber +");
        }

        public static ComplexNumber operator -(ComplexNumber a, ComplexNumber b)
        {
            throw new NotImplementedException("issue 10: ComplexNumber -");
        }
    }
}
