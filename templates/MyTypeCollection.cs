/*
 * A template for one typed collection. Each member casts or forwards to CollectionBase's List, so
 * every change runs the CollectionWithEvents hooks. The tests expect #myType# to become Shop.Order
 * and #myTypeCollection# to become OrderCollection.
 */
namespace #namespace#
{
    /// <summary>A typed collection of #myType#.</summary>
    public class #myTypeCollection# : CollectionWithEvents
    {
        public #myType# this[int index]
        {
            get { return (#myType#)List[index]; }
            set { List[index] = value; }
        }

        public int Add(#myType# value)
        {
            return List.Add(value);
        }

        public void Remove(#myType# value)
        {
            List.Remove(value);
        }

        public bool Contains(#myType# value)
        {
            return List.Contains(value);
        }

        public int IndexOf(#myType# value)
        {
            return List.IndexOf(value);
        }
    }
}
