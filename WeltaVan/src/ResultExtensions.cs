/*
 * Gives a result from the other player's view: Win and Loss swap, while None and Draw stay
 * unchanged.
 */
using System;

namespace WeltaVan
{
    public static class ResultExtensions
    {
        public static Result Invert(this Result self)
        {
            switch (self)
            {
                case Result.Win:
                    return Result.Loss;
                case Result.Loss:
                    return Result.Win;
                case Result.None:
                case Result.Draw:
                    return self;
            }
            // Reached only for values outside the four handled cases.
            throw new ArgumentOutOfRangeException("self");
        }
    }
}
