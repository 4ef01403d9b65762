/*
 * Binds IItemCreator to one ItemCreator built from the inspector's item array.
 */
using Zenject;

public class ItemCreaterInstaller : MonoInstaller
{
   public Item[] items;
    
   public override void InstallBindings()
   {
      Container.Bind<IItemCreator>().To<ItemCreator>().FromInstance(new ItemCreator(items));
   }
}
