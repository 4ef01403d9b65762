/*
 * Pairs an Item with a public turn count that starts at zero.
 */
namespace CardGame.Core
{
    public class ItemsCounter
    {
        public int currentTurns = 0;
        public Item item;
        public ItemsCounter(Item item)
        {
            this.item = item;
        }
    }
}
