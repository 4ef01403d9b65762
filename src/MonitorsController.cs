/*
 * Routes game messages to three monitors: a text and image monitor, a text monitor and an item
 * monitor. Awake gives all three the same pixelation range and duration. Keys map to fixed display
 * strings, and points changes from GameData are printed on the item monitor. One
 * CancellationTokenSource, made in OnEnable, is shared by every call, so OnDisable ends all
 * pending waits at once. OnEnable reads _gameController, so it relies on injection having run
 * first.
 */
using System.Threading;
using CardGame.Cards;
using CardGame.Core;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Zenject;
using System.Collections.Generic;

public class MonitorsController : MonoBehaviour
{
    [SerializeField] private float maxPix = 200f;
    [SerializeField] private float duration = 0.2f;
    
    [SerializeField] private float minPix;

    [Space]
    [SerializeField] private MonitorTextImagePrinter monitor1;
    [SerializeField] private MonitorTextPrinter monitor2;
    [SerializeField] private MonitorTextItemPrinter monitor3;
    
    private GameController _gameController;
    private CancellationTokenSource cts;
    
    private int pixIndex = Shader.PropertyToID("_Pixelization");
    private Dictionary<string,string> _monitorText = new Dictionary<string, string>();


    private void Awake()
    {
        monitor2.LoadParams(minPix, maxPix, duration);
        monitor3.LoadParams(minPix, maxPix, duration);
        monitor1.LoadParams(minPix, maxPix, duration);
    }

    [Inject]
    public void Construct(GameController gameController)
    {
        // Dictionary.Add throws on a repeated key, so Construct can run only once per instance.
        _monitorText.Add("PlayerTurn", "Твой ход" );
        _monitorText.Add("EnemyTurn", "Ход оппонента" );
        _monitorText.Add("PlayerWaitDeffence", "Оппонент отбивает карты" );
        _monitorText.Add("EnemyWaitDeffence", "Отбивай карты" );
        _monitorText.Add("PlayerAddCard", "Будем докидывать?" );
        _monitorText.Add("EnemyAddCard", "Оппонент докидывает" );
        _monitorText.Add("StartRound", "Начало раунда" );
        
        _gameController = gameController;
    }

    private void OnEnable()
    {
        _gameController.GameData.OnEditPoints += UpdatePoints;
        // OnDisable disposes the previous source, so each enable takes a new one.
        cts = new CancellationTokenSource();
    }

    private void OnDisable()
    {
        _gameController.GameData.OnEditPoints -= UpdatePoints;
        cts.Cancel();
        cts.Dispose();
    }

    /// <summary>
    /// Fire and forget: if a points message is still transitioning, Print returns at once, and this
    /// newer value is not shown until the next change.
    /// </summary>
    public void UpdatePoints() =>
        monitor3.Print(
            $"Очки: {_gameController.GameData.CurrentPoints}\nЦель: {_gameController.GameData.GoalPoints}", 
            cts).Forget();

    public UniTask PlayAnimationGetItem(Item item) => 
        monitor3.PlayAnimation(item, cts);
    
    /// <summary>
    /// An unknown key throws KeyNotFoundException before any printing starts.
    /// </summary>
    public UniTask PrintText(string key) => monitor2.Print(_monitorText[key], cts);

    public async UniTaskVoid StartRound()
    {
        // Runs in sequence: the text monitor starts only after the first monitor finishes its
        // transition.
        await monitor1.Print("Перемешивание кард", cts);
        await monitor2.Print(_monitorText["StartRound"], cts);
    }

    public async UniTaskVoid ResetTrump()
    {
        var card = _gameController.GameData.Trump;
        var key = "";
        // Each suit picks a sub-sprite of the Suits sheet as an Addressables key.
        switch (card.Suit)
        {
            case SuitType.Hearts:
                key = "Assets/Sprites/Suits.png[Suits_1]";
                break;
            case SuitType.Spades:
                key = "Assets/Sprites/Suits.png[Suits_0]";
                break;
            case SuitType.Diamonds:
                key = "Assets/Sprites/Suits.png[Suits_2]";
                break;
            case SuitType.Clubs:
                key = "Assets/Sprites/Suits.png[Suits_3]";
                break;
        }
        
        await monitor1.ShowImage(key, cts);
    }
}
