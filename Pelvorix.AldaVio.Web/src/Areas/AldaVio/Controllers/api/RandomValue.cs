/*
 * Returns a pseudo-random integer from lowerBound up to, but not including, upperBound, drawn from
 * one shared Random.
 */
using System;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers.api
{
    public static class RandomValue
    {
        public static int Between(int lowerBound, int upperBound)
        {
            return lowerBound + Random.Next((upperBound - lowerBound));
        }
        
        private static readonly Random Random = new Random();
    }
}
