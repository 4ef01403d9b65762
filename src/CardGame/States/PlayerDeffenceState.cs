/*
 * Lets the defending player beat cards on the table. A picked hand card is tested against the
 * table's unblocked, unused cards in list order, and the first one it can beat receives it. The
 * card is then animated under that table card. Update moves to PlayerAddCardState once
 * blockCardDuration has passed since the last block and the defender has either skipped or has
 * nothing left to block. Using an item leaves for an item state that returns here.
 */
using System.Linq;
using CardGame.Core;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using CardGame.Cards;
using CardGame.Cards.World;
using Zenject;

namespace CardGame.States
{
    public class PlayerDeffenceState : BaseState
    {
        /// <summary>
        /// Reset only after a successful block; Enter leaves it at its previous value.
        /// </summary>
        private float _currentTime = 0;
        private GameData _data;
        private bool _isSkipTurn;
        /// <summary>
        /// True while any NonBlockCards slot is non-null; recomputed on entry and after each block.
        /// </summary>
        private bool _hasNonBlockCards;
        private CardTransformConfig _config;
        private IUseItemService _itemService;
        private ICheckCardBeatService  _beatService;
        private MonitorsController _controller;

        public PlayerDeffenceState(GameData data, MonitorsController  controller, IUseItemService useItemService, ICheckCardBeatService  beatService, CardTransformConfig config)
        {
            _controller = controller;
            _data = data;
            _config = config;
            _beatService = beatService;
            _itemService = useItemService;
        }

        public override void Enter()
        {
            // Setting Deffence makes item states entered from here act for DeffencePlayer.
            _data.walkState = WalkState.Deffence;
            _data.CallOnStartState(this);
            Debug.Log("PlayerDeffenceState");
            _isSkipTurn = false;
            // With nothing to block, Update leaves once the timer passes, even without a skip.
            _hasNonBlockCards = _data.Table.NonBlockCards.Any(x=>x != null);
            _data.DeffencePlayer.OnSelectCard += CardDeffenceSelected;
            _data.DeffencePlayer.OnSelectItem += ItemSelected;
            _data.DeffencePlayer.OnSkipTurn += OnSkipTurn;
            Start().Forget();
        }

        private async UniTask Start()
        {
            await _controller.PrintText( (_data.CurrentPlayer is PlayerEnemy? "Enemy" :"Player") + "WaitDeffence");

            if (_data.DeffencePlayer is PlayerEnemy enemy)
            {
                enemy.CallDeffence(true);
            }
        }

        public override void Update()
        {
            _currentTime += Time.deltaTime;
            // With blockCardDuration 0.5, a skip or the last block leads to the switch 0.5 s after
            // that block, once the block tween of the same length has ended.
            if (_currentTime > _config.blockCardDuration && ( _isSkipTurn ||!_hasNonBlockCards))
            {
                fsm.SetState<PlayerAddCardState>();
            }
        }

        public override void Exit()
        {
            _data.CallOnEndState(this);
            if (_data.DeffencePlayer is PlayerEnemy enemy)
            {
                enemy.CallDeffence(false);
            }
            _data.DeffencePlayer.OnSelectCard -= CardDeffenceSelected;
            _data.DeffencePlayer.OnSkipTurn -= OnSkipTurn;
            _data.DeffencePlayer.OnSelectItem -= ItemSelected;
        }

        private void OnSkipTurn()
        {
            _isSkipTurn = true;
        }

        private void ItemSelected(int id)
        {
            Item item = _data.DeffencePlayer.TabledItem[id].item;
            // No skip check here, unlike the add-card state, so items stay usable after a skip.
            _data.usedItemIndex = id;
            _itemService.SelectState(fsm,item,WalkState.Deffence);
        }

        private void CardDeffenceSelected(int cardID)
        {
            // 1. Смотрим, какой картой защищается Дефенсив
            ICard passCard = _data.DeffencePlayer.Cards[cardID];
            
            // 2. Ищем на столе МАТЕРИНСКУЮ карту, которая НЕ защищена и ЕЩЕ НЕ ИСПОЛЬЗОВАНА
            int beatenIndex = -1;
            // The first beatable card in this list's order is chosen; the index refers to this
            // list and is passed to BlockCard and CardVisuals.
            var nonBlockAndNonUsedCards = _data.table.NonBlockAndNonUsedCards;
            for (int i = 0; i < nonBlockAndNonUsedCards.Count; i++)
            {
                if (_beatService.CanBeat(passCard, nonBlockAndNonUsedCards[i]))
                {
                    beatenIndex = i;
                    break;
                }
            }

            // 3. Если материнской карты нет (не найдена, либо уже ИСПОЛЬЗОВАНА), отбиться нечем
            if (beatenIndex == -1) return;

            // 4. Карта защиты СРАБАТЫВАЕТ! Забираем её у игрока
            PlayerCardsData blockCard = _data.DeffencePlayer.UnloadCard(cardID);

            // 5. Вложенность: прячем карту защиты ПОД материнскую карту на столе
            _data.table.BlockCard(beatenIndex, blockCard.card, blockCard.cardWorld);
            // Recomputed so Update can end the state once every card is covered.
            _hasNonBlockCards = _data.Table.NonBlockCards.Any(x=>x != null);
            // 6. Снимаем выделение и запускаем анимацию
            var beatenCardView = _data.table.CardVisuals[beatenIndex];
            beatenCardView.DoUnselected();        // Выключаем выделение у материнской
            blockCard.cardWorld.DoUnselected();   // Выключаем выделение у карты защиты

            // Запускаем твин полета карты защиты к материнской карте
            Sequence seq = DOTween.Sequence();
            // Reparented before the tweens, so blockCardLocalPos and blockCardLocalRot are
            // relative to the beaten card.
            blockCard.cardWorld.transform.parent = beatenCardView.transform;
            
            // Move and rotation are joined and share one duration; the selection highlight returns
            // only after both end.
            seq.Append(blockCard.cardWorld.transform.DOLocalMove(_config.blockCardLocalPos, _config.blockCardDuration))
                .Join(blockCard.cardWorld.transform.DOLocalRotateQuaternion(Quaternion.Euler(_config.blockCardLocalRot), _config.blockCardDuration))
                .AppendCallback(blockCard.cardWorld.DoSelected); // Включаем выделение у карты защиты

            _currentTime = 0; // Сбрасываем таймаут ожидания действий для продолжения отбоя
        }

        public class Factory : PlaceholderFactory<PlayerDeffenceState>
        {
        }
    }
}
