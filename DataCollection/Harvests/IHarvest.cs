/*
 * Splits the harvester contract into a non-generic part and a typed Complete event. SafeStart and
 * Serializator use only the non-generic part.
 */
using System;
using DataCollection.Data;

namespace DataCollection.Harvests
{
    public interface IHarvest
    {
        void Start();

        string Name { get; }
    }

    public interface IHarvest<T> : IHarvest where T : CollectData
    {
        event EventHandler<T> Complete;
    }
}
