using CardGame.Core;
using CardGame.States;

/// <summary>
/// The lighter destroys a card, the knife and the bottle give a card their ability, and the phone
/// resets the trump; other items lead to no state.
/// </summary>
public class UseItemService : IUseItemService
{
    public void SelectState(FSM fsm, Item usedItem, WalkState state)
    {
        if (usedItem.type == ItemType.PocketFire)
            fsm.SetState<DestroyCard>();
        else if (usedItem is GetAbillityItem)
            fsm.SetState<GetAbillityToCardState>();
        else if (usedItem.type == ItemType.Phone)
            fsm.SetState<ResetTrump>();
    }
}
