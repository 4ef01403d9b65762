/*
 * Pairs an Item with an ItemVisual; the constructor leaves visual null until assigned.
 */
namespace CardGame.Core
{
    public class ItemsUser
    {
        public ItemVisual visual;
        public Item item;
        public ItemsUser(Item item)
        {
            this.item = item;
        }
    }
}
