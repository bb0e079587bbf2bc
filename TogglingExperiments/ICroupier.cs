/*
 * Picks one variant from a supplied list; implementations decide the choice rule.
 */
using System.Collections.Generic;

namespace Toggling.Experiments
{
    public interface ICroupier<T>
    {
        T RollTheDice(IList<T> variants);
    }
}
