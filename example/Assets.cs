using CardGame.Cards;
using CardGame.Cards.World;
using CardGame.Visual;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using UnityEngine.VFX;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The project's prefabs and assets as their files would hold them, registered under the keys that
    /// Addressables and Resources load. Art is blank: sprites, materials and clips only have names.
    /// </summary>
    public static class Assets
    {
        public static CardTransformConfig CardConfig;
        public static ItemGetConfig ItemGetConfig;
        public static CardView CardPrefab;
        public static CardEffectSO[] Effects;
        public static Item Lighter, Knife, Bottle, Phone;
        public static Item[] Items;
        public static TutorialFloor TutorialFloor;
        public static DialogueFloor DialogueFloor;
        public static GameFloor GameFloor, ItemsGameFloor;
        public static GameUpdateFloor TraderFloor;
        public static EndGameFloor EndFloor;
        /// <summary>The floors the elevator visits, in order.</summary>
        public static Floor[] Floors;
        public static Rigidbody Shell, LiveShell;
        public static Transform TrailGhost;

        public static void Create()
        {
            CardConfig = ScriptableObject.CreateInstance<CardTransformConfig>();
            CardConfig.clip = Clip("CardMove");
            CardConfig.useAudio = Clip("CardUse");
            CardConfig.destroyAudio = Clip("CardBurn");
            ItemGetConfig = ScriptableObject.CreateInstance<ItemGetConfig>();

            Effects = new[]
            {
                Effect(CardEffectType.KillYourSelf, "Застрелись", "Защищающийся стреляет в себя"),
                Effect(CardEffectType.ChooseWhoNeedDead, "Выбор", "Атакующий выбирает, в кого стрелять"),
                Effect(CardEffectType.AddItem, "Предмет", "Атакующий получает предмет")
            };
            CardPrefab = MakeCard();

            Lighter = MakeItem<Item>(ItemType.PocketFire, "Зажигалка", "Сжигает карту в руке или на столе", Lighter_Visual());
            Knife = MakeItem<GetKnifedAbillity>(ItemType.Knife, "Нож", "Надрезает карту", ItemPrefab("Knife"));
            Bottle = MakeItem<GetSubstratedAbillity>(ItemType.Substrat, "Бутылка", "Облитая карта вернётся в руку", Bottle_Visual());
            Phone = MakeItem<Item>(ItemType.Phone, "Телефон", "Меняет козырь", Phone_Visual());
            Items = new[] { Lighter, Knife, Bottle, Phone };

            TrailGhost = Image("TrailGhost", Build.Object("TrailGhostRoot", ui: true), Sprite("Trail")).transform;
            Shell = Build.Object("Shell").Add<Rigidbody>();
            Shell.gameObject.Add<DestroyElementWithScale>("interval", 2f, "duration", 1f);
            LiveShell = Build.Object("LiveShell").Add<Rigidbody>();
            LiveShell.gameObject.Add<DestroyObjectByAudio>("audioSource", LiveShell.gameObject.Audio("ShellFall"));

            foreach (var suit in new[] { 0, 1, 2, 3 })
                Addressables.Register($"Assets/Sprites/Suits.png[Suits_{suit}]", Sprite($"Suits_{suit}"));
            Addressables.Register("TutorialEnemy", Enemy("TutorialEnemy", "Tutorial", true));
            Addressables.Register("Enemy", Enemy("Enemy", "Enemy", false));
            Addressables.Register("Trader", Trader());
            var upgradeCard = UpgradeCard();
            foreach (var key in new[] { "CardSharper", "Kindom", "CardMasking", "GetItemsWhenThree", "Chain" })
                Addressables.Register(key, upgradeCard);

            TutorialFloor = ScriptableObject.CreateInstance<TutorialFloor>().Set("enemyKey", "TutorialEnemy").Set("timeToStartGame", 1f);
            DialogueFloor = ScriptableObject.CreateInstance<DialogueFloor>().Set("timeOnFloor", 2f);
            GameFloor = Floor("Enemy", EnemyAIType.Base);
            TraderFloor = ScriptableObject.CreateInstance<GameUpdateFloor>().Set("enemyKey", "Trader").Set("dialogueKey", "Trader")
                .Set("timeToStartGame", 1f).Set("variationsCount", 3);
            ItemsGameFloor = Floor("Gambler", EnemyAIType.WithItems);
            EndFloor = ScriptableObject.CreateInstance<EndGameFloor>();
            Floors = new Floor[] { TutorialFloor, DialogueFloor, GameFloor, TraderFloor, ItemsGameFloor, EndFloor };

            var project = Build.Object("ProjectContext");
            var input = project.Add<InputInstallerInstaller>();
            project.Add<InputInitializer>();
            project.Add<Zenject.ProjectContext>().Installers.Add(input);
            Resources.Register("ProjectContext", project);
        }

        private static GameFloor Floor(string dialogueKey, EnemyAIType type)
        {
            var floor = ScriptableObject.CreateInstance<GameFloor>().Set("enemyKey", "Enemy").Set("dialogueKey", dialogueKey)
                .Set("enemyType", type).Set("timeToStartGame", 1f);
            floor.goalPoints = 4;
            floor.currentPoints = 2;
            return floor;
        }

        private static CardEffectSO Effect(CardEffectType type, string name, string description)
        {
            var effect = ScriptableObject.CreateInstance<CardEffectSO>();
            effect.effectType = type;
            effect.effectName = name;
            effect.description = description;
            effect.sprite = Sprite(type.ToString());
            return effect;
        }

        /// <summary>The view parts every card has: a mesh whose material dissolves and two effects.</summary>
        private static object[] CardBase(GameObject go)
        {
            var destroyEffect = Build.Object("DestroyEffect", go);
            var destroyer = destroyEffect.Add<CardEffectDestroyer>("effect", destroyEffect.Add<VisualEffect>());
            return new object[]
            {
                "cardTransformConfig", CardConfig, "material", Material("CardDissolve"), "mesh", go.Add<MeshRenderer>(),
                "effect", destroyer, "useEffect", Build.Object("UseEffect", go).Add<VisualEffect>()
            };
        }

        private static CardView MakeCard()
        {
            var go = Build.Object("Card");
            go.Add<BoxCollider>("size", new Vector3(0.08f, 0.1f, 0.01f));
            var data = go.Add<CardData>();
            var model = Build.Object("Model", go);
            var knifed = Image("Knifed", go, Sprite("Knifed"));
            var substrated = Image("Substrated", go, Sprite("Substrated"));
            knifed.gameObject.SetActive(false);
            substrated.gameObject.SetActive(false);
            var view = go.Add<CardView>(CardBase(go))
                .Set("cardValues", new TMPro.TMP_Text[] { Text("Value", go) }).Set("cardAddValue", Text("AddValue", go))
                .Set("suitImg", new[] { Image("Suit", go) }).Set("effectImg", Image("Effect", go)).Set("cardData", data)
                .Set("knifedEffect", knifed).Set("substratedEffect", substrated);
            go.Add<CardSelect>("cardData", data, "source", go.Audio("CardClick"));
            go.Add<CardPointerSelector>("sourceEnter", go.Audio("CardEnter"), "sourceExit", go.Audio("CardExit"),
                "unselectedMask", (LayerMask)1, "selectMask", (LayerMask)(1 << 6), "child", model, "cardData", data);
            return view;
        }

        private static ItemVisual ItemPrefab(string name)
        {
            var go = Build.Object(name);
            go.Add<BoxCollider>("size", new Vector3(0.1f, 0.1f, 0.1f));
            return go.Add<ItemVisual>();
        }

        private static ItemVisual Lighter_Visual()
        {
            var visual = ItemPrefab("Lighter");
            var animator = visual.gameObject.Add<Animator>();
            animator.AddClipEvent("Use", null, 0.2f, "EnableFire");
            visual.gameObject.Add<UsePocketFireVisual>("_animator", animator, "_vfx", Build.Object("Flame", visual.gameObject).Add<VisualEffect>());
            return visual;
        }

        private static ItemVisual Phone_Visual()
        {
            var visual = ItemPrefab("Phone");
            visual.gameObject.Add<UsePhoneVisualizer>("animator", visual.gameObject.Add<Animator>());
            return visual;
        }

        private static ItemVisual Bottle_Visual()
        {
            var visual = ItemPrefab("Bottle");
            var go = visual.gameObject;
            go.Add<UseSubstratVisualizer>("bung", Build.Object("Bung", go, new Vector3(0, 0.1f, 0)).transform,
                "bungPhysPrefab", Build.Object("BungPhys").Add<Rigidbody>(), "visualEffect", Build.Object("Pour", go).Add<VisualEffect>(),
                "liquidMaterialTarget", Build.Object("Liquid", go).Add<MeshRenderer>(), "liquidBaseMaterial", Material("Liquid"),
                "maxValue", 1f, "minValue", 0f);
            return visual;
        }

        private static Item MakeItem<T>(ItemType type, string name, string description, ItemVisual prefab) where T : Item
        {
            var item = ScriptableObject.CreateInstance<T>();
            item.type = type;
            item.Name = name;
            item.title = name;
            item.description = description;
            item.sprite = Sprite(name);
            item.turnsToGetItem = 1;
            item.prefab = prefab;
            item.rotateSpawnAxis = Vector3.up;
            return item;
        }

        /// <summary>A shotgun that ejects its two shells when it opens.</summary>
        public static Animator Shotgun(GameObject parent)
        {
            var go = Build.Object("Shotgun", parent);
            var animator = go.Add<Animator>();
            animator.AddClipEvent("IsOpen", true, 0f, "StartAnimation");
            animator.AddClipEvent("IsOpen", true, 0.3f, "SpawnBullets");
            go.Add<ShotgunBulletSpawner>("bulletFree", Shell, "bulletDeath", LiveShell,
                "leftSpawn", Build.Object("LeftShell", go, new Vector3(-0.02f, 0, 0)).Inactive().transform,
                "rightSpawn", Build.Object("RightShell", go, new Vector3(0.02f, 0, 0)).Inactive().transform,
                "openAudio", go.Audio("ShotgunOpen"));
            go.Add<WiggleSotgun>();
            return animator;
        }

        private static GameObject Enemy(string name, string dialogueKey, bool tutorial)
        {
            var go = Build.Object(name, position: new Vector3(0, 0.3f, 2.6f));
            var animator = go.Add<Animator>();
            foreach (var shot in new[] { "DoShotInEnemy", "DoShotInSelf", "DoShotInSelfEnd", "DontShotInEnemy", "DontShotInSelf" })
            {
                if (!shot.StartsWith("Dont"))
                    animator.AddClipEvent(shot, null, 1.5f, "OnShootEffect");
                animator.AddClipEvent(shot, null, 1.8f, "OpenShotgun");
                animator.AddClipEvent(shot, null, 2.4f, "CloseShotgun");
            }
            animator.AddClipEvent("DoShotInEnemy", null, 1.6f, "CallPlayerAboutShot");
            foreach (var use in new[] { "GetKnife", "GetFire", "GetSubstrat", "GetPhone" })
            {
                animator.AddClipEvent(use, null, 1.6f, "CallEndCall");
                animator.AddClipEvent(use, null, 3f, "UseHandedItems");
                animator.AddClipEvent(use, null, 5.8f, "DestroyHandedItems");
                animator.AddClipEvent(use, null, 6f, "CallEndUseitem");
            }
            var data = go.Add<DialogueData>("dialogueKey", dialogueKey);
            if (tutorial)
                go.Add<TutorialDialogableNPC>("dialogueData", data, "animator", animator);
            else
                go.Add<BaseDialogableNPC>("dialogueData", data);
            go.Add<EnemyShootAnimator>("shotParticle", Build.Object("ShotParticle", go).Add<ParticleSystem>(), "shotAnimator", animator,
                "shootClip", Clip("Shot", 1), "shotgun", Shotgun(go),
                "knifeTarget", Build.Object("KnifeTarget", go).transform, "substratTarget", Build.Object("BottleTarget", go).transform,
                "fireTarget", Build.Object("FireTarget", go).transform, "phoneTarget", Build.Object("PhoneTarget", go).transform,
                "durationReturnAfterGetDamage", 1f, "durationUpShotgun", 1f, "durationDoShotInSelf", 1f, "durationReturnAfterSelfShoot", 1f,
                "durationDontShotInSelf", 1f, "durationDoShotInSelfEnd", 1f, "durationDontShotInEnemy", 1f, "durationDoShotInEnemy", 1f,
                "durationDestroyShotgun", 0.5f);
            return go;
        }

        private static GameObject Trader()
        {
            var go = Build.Object("Trader", position: new Vector3(0, 0.3f, 2.6f));
            go.Add<BaseDialogableNPC>("dialogueData", go.Add<DialogueData>("dialogueKey", "Trader"));
            go.Add<GameTraderAnimator>("_animator", go.Add<Animator>(), "_cardTarget", Build.Object("CardTarget", go, new Vector3(0, -0.3f, -1.4f)).transform,
                "timeToSpawnCards", 1f, "timeUnselectCards", 1f, "durationToUnshowTrader", 1f);
            return go;
        }

        private static GameObject UpgradeCard()
        {
            var go = Build.Object("UpgradeCard");
            go.Add<BoxCollider>("size", new Vector3(0.2f, 0.3f, 0.01f));
            var view = go.Add<BaseUpgradeView>(CardBase(go));
            view.Set("image", Image("Image", go)).Set("text", Text("Name", go));
            return go;
        }
    }
}
