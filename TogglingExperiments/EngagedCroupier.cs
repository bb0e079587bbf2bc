/*
 * Picks one variant at random in proportion to integer weights, ignoring variants that are missing
 * from the map or weighted zero or less. The roll is walked down the weights: with {A:30, B:70}
 * and a roll of 45, A leaves 15 and B takes it below zero, so B wins.
 */
using System.Collections.Generic;
using System.Linq;

namespace Toggling.Experiments
{
    public class EngagedCroupier<T> : ICroupier<T>
    {
        private readonly IDictionary<T, int> _weights;
        private readonly IRandom _random;

        public EngagedCroupier(IDictionary<T, int> weights, IRandom random)
        {
            _weights = weights;
            _random = random;
        }

        public T RollTheDice(IList<T> variants)
        {
            var weighted = variants.Where(v => _weights.ContainsKey(v) && _weights[v] > 0).ToList();
            var roll = _random.Next(0, weighted.Sum(v => _weights[v]));
            foreach (var variant in weighted)
            {
                roll -= _weights[variant];
                if (roll < 0)
                    return variant;
            }

            return variants.First();
        }
    }
}
