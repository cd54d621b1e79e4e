/*
 * Draws category indices according to relative weights; ABTest uses it with two weights to pick
 * Control or Treatment.
 */
using System.Collections.Generic;
using System.Linq;

namespace ABTestLib
{
    public class CategoricalSampler
    {
        double[] _probs;

        /// <summary>
        /// Weights are divided by their sum, so 1 and 3 become 0.25 and 0.75; they need not add up
        /// to 1.
        /// </summary>
        public CategoricalSampler(double[] probs)
        {
            this._probs = probs.Select(p => new { p, t = probs.Sum() })
                .Select(p => p.p / p.t).ToArray();
        }

        public static IEnumerable<int> Sample(params double[] probs)
        {
            CategoricalSampler sampler = new CategoricalSampler(probs);
            return sampler.Sample();
        }

        public static IEnumerable<int> Sample(int number, params double[] probs)
        {
            CategoricalSampler sampler = new CategoricalSampler(probs);
            return sampler.Sample(number);
        }

        public IEnumerable<int> Sample(int number)
        {
            return this.Sample().Take(number);
        }

        /// <summary>
        /// The sequence never ends, so callers bound it with First or Take. Each step takes one
        /// uniform draw in [0,1) and returns the first index whose cumulative interval holds it:
        /// with 0.25 and 0.75, a draw of 0.6 falls in [0.25, 1) and yields 1. A draw that no
        /// interval covers, which rounding in the sums can cause, is skipped and redrawn.
        /// </summary>
        public IEnumerable<int> Sample()
        {
            while (true)
            {
                double rand = RandomSource.Instance.NextDouble();
                int? possible = null;
                double prob = 0;
                for (int i = 0; i < this._probs.Length; i++)
                {
                    if (rand >= prob && rand < prob + this._probs[i])
                    {
                        possible = i;
                        break;
                    }
                    prob += this._probs[i];
                }
                if (possible.HasValue)
                {
                    yield return possible.Value;
                }
            }
        }
    }
}
