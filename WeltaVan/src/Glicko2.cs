/*
 * Holds a rating, deviation and volatility, shows the rating on the Glicko 1 scale and copies its
 * private values through DeepCopy.
 */
using System;

namespace WeltaVan
{
    public class Glicko2 : IDeepCopyable<Glicko2>
    {
        private double _Rating;
        private double _Deviation;
        private double _Volatility;

        /// <summary>
        /// Linear mapping: an internal 0 reads as 1500, an internal 1 as 1673.7178.
        /// </summary>
        public double Rating { get { return _Rating * 173.7178 + 1500; } set { } } //Conversion to Glicko 1 scale.

        //Glicko 1 value
        public double Deviation = 350;

        public double Volatility = 0.06;

        //Glicko 1 Win Equivalent
        private const double WIN = 1;

        //Glicko 1 Loss Equivalent
        private const double LOSS = 0;

        //Glicko 1 Draw Equivalent
        private const double DRAW = 0.5;

        private const double DVolatility = 0.3;

        public Glicko2()
        {
            Rating = 1500;
            throw new NotSupportedException("Unfinished code");            
        }

        /// <summary>
        /// Copies the three private backing doubles into a new instance.
        /// </summary>
        public Glicko2 DeepCopy()
        {
            return new Glicko2
            {
                _Rating = this._Rating,
                _Deviation = this._Deviation,
                _Volatility = this._Volatility,
               
            };
        }
    }
}
