/*
 * Single shared source of uniform doubles for CategoricalSampler. The nested class creates the one
 * instance when Instance is first read. Its constructor seeds System.Random with one non-zero byte
 * from the cryptographic generator, so the seed lies between 1 and 255.
 */
using System;
using System.Security.Cryptography;

namespace ABTestLib
{
    internal sealed class RandomSource
    {
        Random _systemRandomSource;

        public static RandomSource Instance
        {
            get
            {
                return Nested.instance;
            }
        }

        public double NextDouble()
        {
            return _systemRandomSource.NextDouble();
        }

        private RandomSource()
        {
            RandomNumberGenerator rng = RandomNumberGenerator.Create();
            byte[] seed = new byte[1];
            rng.GetNonZeroBytes(seed);

            _systemRandomSource = new Random(seed[0]);
        }
        
        class Nested
        {
            /// <summary>
            /// The explicit static constructor keeps the instance from being built before Nested is
            /// first accessed.
            /// </summary>
            static Nested()
            {
            }
            internal static readonly RandomSource
                     instance = new RandomSource();
        }
    }
}
