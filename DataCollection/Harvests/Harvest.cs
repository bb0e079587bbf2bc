/*
 * Base for all harvesters: a subclass supplies Name and Start, then calls OnComplete.
 */
using System;
using DataCollection.Data;

namespace DataCollection.Harvests
{
    public abstract class Harvest : IHarvest<CollectData>
    {
        public abstract string Name { get; }

        public abstract void Start();

        public event EventHandler<CollectData> Complete;

        protected void OnComplete(CollectData data)
        {
            // With no subscriber the result is dropped.
            Complete?.Invoke(this, data);
        }
    }
}
