/*
 * Editor-created asset pairing a card effect type with its sprite, display name and description.
 */
using UnityEngine;

namespace CardGame.Cards
{
    [CreateAssetMenu(fileName = "CardEffectSO", menuName = "Scriptable Objects/CardEffectSO")]
    public class CardEffectSO : ScriptableObject
    {
        public Sprite sprite;
        public CardEffectType effectType;

        public string effectName;
        public string description;
    }
}
