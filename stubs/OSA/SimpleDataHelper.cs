// Stand-in for OSA's SimpleDataHelper<T>: a list of models that keeps its adapter's item count in step.
using System.Collections;
using System.Collections.Generic;
using Com.TheFallenGames.OSA.Core;

namespace Com.TheFallenGames.OSA.DataHelpers
{
    public class SimpleDataHelper<T> : IEnumerable<T>
    {
        private readonly IOSA adapter;
        private readonly bool keepVelocity;

        public SimpleDataHelper(IOSA iAdapter, bool keepVelocityOnCountChange = true)
        {
            adapter = iAdapter;
            keepVelocity = keepVelocityOnCountChange;
        }

        public List<T> List { get; } = new List<T>();
        public int Count => List.Count;
        public T this[int index] => List[index];

        public void InsertItems(int index, IList<T> models, bool freezeEndEdge = false)
        {
            List.InsertRange(index, models);
            adapter.InsertItems(index, models.Count, freezeEndEdge, keepVelocity);
        }

        public void InsertItemsAtEnd(IList<T> models, bool freezeEndEdge = false) => InsertItems(Count, models, freezeEndEdge);

        public void InsertOneAtEnd(T model, bool freezeEndEdge = false) => InsertItems(Count, new[] { model }, freezeEndEdge);

        public void RemoveItems(int index, int count, bool freezeEndEdge = false)
        {
            List.RemoveRange(index, count);
            adapter.RemoveItems(index, count, freezeEndEdge, keepVelocity);
        }

        public void ResetItems(IList<T> models, bool freezeEndEdge = false)
        {
            List.Clear();
            List.AddRange(models);
            NotifyListChangedExternally(freezeEndEdge);
        }

        /// <summary>Call after changing List directly.</summary>
        public void NotifyListChangedExternally(bool freezeEndEdge = false) => adapter.ResetItems(Count, freezeEndEdge, keepVelocity);

        public IEnumerator<T> GetEnumerator() => List.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
