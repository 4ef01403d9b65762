using CamInteractions;
using CardGame.Visual;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.VFX;
using Zenject;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The scenes the game loads by name, as their scene files would hold them. The camera sits at the
    /// origin looking along z, so everything a person points at lies in front of it.
    /// </summary>
    public static class Scenes
    {
        public const string Game = "Game";

        public static void Register()
        {
            SceneManager.AddScene(Game, BuildGame);
            SceneManager.AddScene("LoseScene", BuildLose);
            SceneManager.AddScene("WinScene", BuildWin);
            SceneManager.AddScene("MainMenu", BuildMenu);
        }

        private static void BuildGame()
        {
            var config = Assets.CardConfig;

            // Camera rig: the animator that moves between camera positions, the shake target, the camera.
            var player = Build.Object("Player");
            var rigAnimator = player.Add<Animator>();
            rigAnimator.SetInteger("StatePos", (int)CamState.Base);
            var shake = Build.Object("Shake", player);
            var cameraGo = Build.Object("Main Camera", shake);
            var camera = cameraGo.Add<Camera>();
            var interactor = cameraGo.Add<CamInteractor>("cam", camera, "layerMask", (LayerMask)(-1));
            var animationController = player.Add<AnimationController>("animator", rigAnimator, "source", player.Audio("CameraMove"));
            var reaction = player.Add<GameStatesReactionController>("camInteractor", interactor);
            var profile = ScriptableObject.CreateInstance<VolumeProfile>();
            profile.components.Add(ScriptableObject.CreateInstance<ColorAdjustments>());
            cameraGo.Add<ReactOnShot>("camTrans", cameraGo.transform, "volume", cameraGo.Add<Volume>("sharedProfile", profile));

            // Shoot UI: the target and chamber pickers of the player's shotgun.
            var hud = Build.Object("HUD", ui: true);
            hud.Add<Canvas>();
            Build.Object("EventSystem", hud).Add<EventSystem>();
            var targetChoose = Build.Object("TargetChoose", hud, ui: true).Inactive();
            var bulletChoose = Build.Object("BulletChoose", hud, ui: true).Inactive();

            // The player's arms: shoot animator, damage flash, rig blend, item in hand.
            var arms = Build.Object("PlayerArms", player, new Vector3(0, -0.4f, 0.3f));
            var armsAnimator = arms.Add<Animator>();
            var itemTarget = Build.Object("ItemTarget", arms, new Vector3(0.1f, 0.1f, 0.2f));
            var shoot = arms.Add<PlayShootAnimations>("shotParticle", Build.Object("ShotParticle", arms).Add<ParticleSystem>(),
                "shotAnimator", armsAnimator, "shootClip", Clip("Shot", 1), "shotgun", Assets.Shotgun(arms),
                "targetChoose", targetChoose, "bulletChoose", bulletChoose, "itemTarget", itemTarget.transform, "spawnShotGunSound", Clip("TakeShotgun"));
            arms.Add<GetDamageEffect>("shootAnimation", shoot, "shaderProp", "_Pasterization", "pasteriazationMaterial", Material("Pasterization"));
            arms.Add<RigAnimatoionController>("rig", Build.Object("Rig", arms).Add<UnityEngine.Animations.Rigging.Rig>());
            arms.Add<ItemVisualUser>("itemParent", itemTarget.transform);
            Build.Object("HandTracker", arms).Add<TrackObject>("trackedObject", itemTarget.transform);
            ShootClips(armsAnimator);
            Button("ShootEnemy", targetChoose, "В противника", () => shoot.DoEnemyChoose(true));
            Button("ShootSelf", targetChoose, "В себя", () => shoot.DoEnemyChoose(false));
            Button("LeftShell", bulletChoose, "Левый патрон", () => shoot.DoBulletChoose(true));
            Button("RightShell", bulletChoose, "Правый патрон", () => shoot.DoBulletChoose(false));

            // Dialogue printer and the hover info panel.
            var dialogue = Build.Object("Dialogue", hud, ui: true);
            var face = Build.Object("Face", dialogue, ui: true).Inactive();
            var printer = dialogue.Add<BaseTextPrinter>("output", Text("Line", face), "face", face, "timeBetweenText", 0.02f, "source", dialogue.Audio("Typing"));
            var info = Build.Object("InfoPanel", hud, ui: true);
            Image("Background", info);
            info.Add<InfoPrinter>("nameText", Text("Name", info), "description", Text("Description", info));

            // The computer's screen beside the table, in its own pixels: the cursor and the Items window
            // with the six carried items over the two orders.
            var computer = Build.Object("Computer", position: new Vector3(-0.6f, 0, 1.2f), ui: true);
            computer.transform.localScale = Vector3.one * 0.0005f;
            var window = Build.Object("ItemsWindow", computer, ui: true);
            var items = Build.Object("Items", window, ui: true);
            var orders = Build.Object("Orders", window, ui: true);
            var itemSlots = new Button[6];
            var itemIcons = new Image[6];
            var orderIcons = new Image[2];
            for (int i = 0; i < itemSlots.Length; i++)
            {
                var slot = Slot(items, new Vector2(-375 + i * 150, 150));
                itemSlots[i] = slot.Add<Button>();
                itemIcons[i] = Image("Icon", slot);
            }
            for (int i = 0; i < orderIcons.Length; i++)
                orderIcons[i] = Image("Icon", Slot(orders, new Vector2(-75 + i * 150, -150)));
            window.Add<PC.PCItemsWindow>("itemSlots", itemSlots, "itemIcons", itemIcons, "orderIcons", orderIcons);
            var cursor = Build.Object("Cursor", computer, ui: true).GetComponent<RectTransform>();

            // Table: where cards are played, the hands, the dispenser, the card targets of the items.
            var table = Build.Object("Table");
            var cardTarget = Holder("CardTarget", table, new Vector3(0, 0, 1.4f), HolderType.Line, new Vector3(0.4f, 0, 0));
            var cardDestroy = Build.Object("CardDestroy", table, new Vector3(0, -1, 1.4f));
            var playerHand = Holder("PlayerHand", table, new Vector3(0, -0.35f, 0.9f), HolderType.Line, new Vector3(0.12f, 0, 0));
            var enemyHand = Holder("EnemyHand", table, new Vector3(0, 0.45f, 2.2f), HolderType.Circle, Vector3.right);
            var playerSpawn = Build.Object("PlayerCardSpawn", table, new Vector3(0.7f, -0.35f, 0.9f));
            var enemySpawn = Build.Object("EnemyCardSpawn", table, new Vector3(-0.7f, 0.45f, 2.2f));
            var player1Target = Build.Object("Player1CardTarget", table, new Vector3(0.3f, 0.1f, 0.8f));
            var player2Target = Build.Object("Player2CardTarget", table, new Vector3(-0.3f, 0.3f, 1.8f));
            var upgradeTarget = Holder("UpgradeTarget", table, new Vector3(0, 0.05f, 1.2f), HolderType.Line, new Vector3(0.3f, 0, 0));
            var dispancer = Build.Object("Dispancer", table, new Vector3(0.7f, -0.3f, 1));
            var dispancerAnimator = dispancer.Add<Animator>();
            dispancerAnimator.AddClipEvent("IsOpenDispancer", true, 0.5f, "DispancerOpen");
            dispancerAnimator.AddClipEvent("IsOpenDispancer", false, 0.5f, "DispancerClose");
            dispancer.Add<DispancerController>("animator", dispancerAnimator, "audioSource", dispancer.Audio("Dispancer"));
            var playerSlots = new[] { ItemSlot("PlayerItem0", table, new Vector3(0.55f, -0.2f, 1)), ItemSlot("PlayerItem1", table, new Vector3(0.8f, -0.2f, 1)) };
            var enemySlots = new[] { ItemSlot("EnemyItem0", table, new Vector3(-0.55f, 0.25f, 2)), ItemSlot("EnemyItem1", table, new Vector3(-0.8f, 0.25f, 2)) };

            // Monitors and door closers.
            var monitors = Build.Object("Monitors", position: new Vector3(0, 0.6f, 2.5f), ui: true);
            var monitor1 = Build.Object("Monitor1", monitors, new Vector3(-0.6f, 0, 0), ui: true);
            var image = Image("Image", monitor1);
            image.gameObject.SetActive(false);
            var trump = monitor1.Add<MonitorTextImagePrinter>("monitorMat", Material("Monitor1"), "monitorText", Text("Text", monitor1), "image", image);
            var monitor2 = Build.Object("Monitor2", monitors, ui: true);
            var turns = monitor2.Add<MonitorTextPrinter>("monitorMat", Material("Monitor2"), "monitorText", Text("Text", monitor2));
            var monitor3 = Build.Object("Monitor3", monitors, new Vector3(0.6f, 0, 0), ui: true);
            var animFace = Build.Object("Face", monitor3, ui: true).Inactive();
            var itemIcon = Image("ItemIcon", animFace);
            itemIcon.gameObject.Add<MotionTrail>().ghostPrefab = Assets.TrailGhost;
            var points = monitor3.Add<MonitorTextItemPrinter>("monitorMat", Material("Monitor3"), "monitorText", Text("Text", monitor3),
                "animFace", animFace, "itemIco", itemIcon, "pcIco", Build.Object("PCIcon", animFace, new Vector3(0.2f, -0.15f, 0), ui: true).GetComponent<RectTransform>());
            monitors.Add<MonitorsController>("minPix", 0f, "monitor1", trump, "monitor2", turns, "monitor3", points);
            // A closer starts closed with its lamp on; its Close clip lights the lamp, its Open clip puts it out.
            var closers = new DoorCloserAnimations[6];
            var lampOn = Material("LampOn");
            for (int i = 0; i < closers.Length; i++)
            {
                var closer = Build.Object($"DoorCloser{i}", position: new Vector3(-1 + i * 0.4f, 0.9f, 2.5f));
                var clips = closer.Add<Animation>();
                clips.AddClipEvent("Close", 0.5f, "DoLampEnable", 0);
                clips.AddClipEvent("Open", 0.5f, "DoLampDisable", 0);
                closers[i] = closer.Add<DoorCloserAnimations>("anim", clips, "source", closer.Audio(),
                    "lamps", new Renderer[] { Build.Object("Lamp", closer).Add<MeshRenderer>("material", lampOn) }, "enterSound", Clip("CloserIn"),
                    "exitSound", Clip("CloserOut"), "enableMat", lampOn, "disableMat", Material("LampOff"), "inactiveMat", Material("LampInactive"));
            }
            var poster = Build.Object("Poster", position: new Vector3(0.9f, 0.3f, 1.6f));
            poster.Add<BoxCollider>("size", new Vector3(0.2f, 0.3f, 0.01f));
            poster.Add<InformationFIgure>("label", "Правила", "text", "Отбивай карты той же масти старше или козырем. Enter - закончить ход.");

            // Elevator: the shaft scroller, the camera shake, the enemy's table, the lights passing by.
            var elevator = Build.Object("Elevator").Add<ElevatorAnimController>("_camera", shake.transform, "shakePosDuratuion", 0.5f,
                "shakePosStrength", new Vector3(0.01f, 0.01f, 0), "timeToEndTransition", 1f, "punchPositionStrength", new Vector3(0, 0.05f, 0), "punchDuration", 0.5f);
            var shaft = Build.Object("Shaft", position: new Vector3(0, 0, 5));
            shaft.Add<ElevatorScroller>("scrollPrefab", Build.Object("ShaftSegment").transform, "offset", new Vector3(0, 10, 0), "speed", 20f,
                "trashHoldForSwitch", 5f, "floorPref", Build.Object("FloorSegment").transform, "source", shaft.Audio("Elevator"), "endTransitionClip", Clip("Ding"));
            var enemyTable = Build.Object("EnemyTable", position: new Vector3(0, 0, 2)).Add<Animator>();
            var lights = Build.Object("ShaftLights", position: new Vector3(0, 0, 4));
            lights.Add<Scroller>("scrollersData", new[] { Build.Object("Light0", lights), Build.Object("Light1", lights), Build.Object("Light2", lights) },
                "axis", Vector3.up, "speed", 1f, "distanceBetweenObjects", 2f, "distanceToSwapSqrt", 2f);
            var itemShowTarget = Build.Object("ItemShowTarget", position: new Vector3(0.6f, 0.5f, 2));

            // Installers with their serialized values, and the start.
            var context = Build.Object("SceneContext");
            context.Add<SceneContext>().Installers.AddRange(new MonoInstaller[]
            {
                context.Add<GameControllerInstaller>(),
                context.Add<GameStatesInstaller>("config", config, "playerManipulator", playerSlots, "enemyManipulator", enemySlots),
                context.Add<ViewInstaller>("doorCloserAnimations", closers, "puchRotation", new Vector3(5, 0, 0), "cam", cameraGo.transform,
                    "itemShowTarget", itemShowTarget.transform, "config", Assets.ItemGetConfig),
                Upgrades(context, upgradeTarget.transform),
                context.Add<DialogueInstaller>("printer", printer),
                context.Add<ElevatorInstaller>("animController", elevator, "floors", Assets.Floors, "tableAnimator", enemyTable, "openCloseDuration", 1f),
                context.Add<ItemCreaterInstaller>("items", Assets.Items),
                context.Add<CameraInstaller>("cursor", cursor, "cam", camera),
                context.Add<PlayersInstaller>("playerShootAnimations", shoot, "playerCardParent", playerHand.transform, "playerCardSpawn", playerSpawn.transform,
                    "enemyCardParent", enemyHand.transform, "enemyCardSpawn", enemySpawn.transform,
                    "player1CardTarget", player1Target.transform, "player2CardTarget", player2Target.transform),
                context.Add<CardsInstaller>("effects", Assets.Effects, "cardPrefab", Assets.CardPrefab),
                context.Add<ServicesInstaller>()
            });
            Build.Object("GameStarter").Add<GameStarter>("camInteractor", interactor, "animationController", animationController,
                "gameStatesReactionController", reaction, "cardTarget", cardTarget.transform, "cardDestroy", cardDestroy.transform);
        }

        /// <summary>The clips of the player's arms and the animation events they call.</summary>
        private static void ShootClips(Animator animator)
        {
            animator.AddClipEvent("SelectShot", null, 0f, "ActivateRig");
            animator.AddClipEvent("Shot", null, 0f, "ActivateRig");
            animator.AddClipEvent("DoShot", null, 0.5f, "OnShootEffect");
            animator.AddClipEvent("DoShot", null, 0.6f, "CallEnemyAboutShot", "SelectEnemy");
            animator.AddClipEvent("DoShot", null, 0.8f, "OpenShotgun");
            animator.AddClipEvent("DoShot", null, 1.2f, "CloseShotgun");
            animator.AddClipEvent("DoShot", null, 1.5f, "DeactivateRig");
            animator.AddClipEvent("NotShoot", null, 0.5f, "OpenShotgun");
            animator.AddClipEvent("NotShoot", null, 0.8f, "CloseShotgun");
            animator.AddClipEvent("NotShoot", null, 0.9f, "DeactivateRig");
            animator.AddClipEvent("GetDamage", null, 0f, "Damage");
            animator.AddClipEvent("ReturnAfterDamage", null, 0f, "ReturnAfterDamage");
            foreach (var use in new[] { "GetKnife", "GetFire", "GetSubstrat", "GetPhone" })
                animator.AddClipEvent(use, null, 0.5f, "CallEndCall");
            animator.AddClipEvent("ItemCall", null, 0.3f, "UseItem", "ItemCall");
            animator.AddClipEvent("ItemCall", null, 3.4f, "DestroyItemInHand", "ItemCall");
            animator.AddClipEvent("ItemCall", null, 3.5f, "CallEndUseitem", "ItemCall");
        }

        private static UpgradeInstaller Upgrades(GameObject context, Transform target)
        {
            var installer = context.Add<UpgradeInstaller>("target", target);
            installer.CardSharperParams = Upgrade("CardSharper", "Шулер", "Первая раздача иногда приносит три карты одного достоинства");
            installer.KindomParams = Upgrade("Kindom", "Королевство", "Три карты одного достоинства в атаке становятся старше");
            installer.CardMaskingParams = Upgrade("CardMasking", "Маскировка", "Две карты колоды становятся старше");
            installer.GetItemsWhenThreeParams = Upgrade("GetItemsWhenThree", "Тройка", "Три карты одного достоинства в руке дают предмет");
            installer.ChainParams = Upgrade("Chain", "Цепь", "Убийство приносит на очко больше");
            return installer;
        }

        private static BaseUpgradeParams Upgrade(string key, string name, string description) =>
            new BaseUpgradeParams { key = key, name = name, description = description, sprite = Sprite(key) };

        private static GameObject Holder(string name, GameObject parent, Vector3 position, HolderType type, Vector3 offset)
        {
            var go = Build.Object(name, parent, position);
            go.Add<CardHolder>("config", Assets.CardConfig, "type", type, "offset", offset, "betweenCardsOffset", new Vector3(0, 0.01f, 0));
            return go;
        }

        private static ItemVisualController ItemSlot(string name, GameObject parent, Vector3 position)
        {
            var go = Build.Object(name, parent, position + new Vector3(0, 0.6f, 0));
            var animator = go.Add<Animator>();
            animator.AddClipEvent("DropItem", null, 0.5f, "DropItem");
            return go.Add<ItemVisualController>("animator", animator, "spawnTarget", go.transform,
                "target", Build.Object(name + "Place", parent, position).transform, "itemMoveDuration", 0.5f);
        }

        private static GameObject Slot(GameObject parent, Vector2 position)
        {
            var slot = Image("Slot", parent).rectTransform;
            slot.anchoredPosition = position;
            slot.sizeDelta = new Vector2(120, 120);
            return slot.gameObject;
        }

        private static void Button(string name, GameObject parent, string text, UnityEngine.Events.UnityAction onClick)
        {
            var go = Build.Object(name, parent, ui: true);
            Text("Text", go, text);
            go.Add<Button>().onClick.AddListener(onClick);
        }

        private static void Context()
        {
            Build.Object("SceneContext").Add<SceneContext>();
        }

        private static void BuildLose()
        {
            Context();
            var canvas = Build.Object("Canvas", ui: true);
            Build.Object("LoseLogic").Add<LoseLogic>("postMat", Material("Post"), "text", Text("Taunt", canvas), "skipText", Text("Skip", canvas, "Нажми Enter"),
                "timeBeforeTextFade", 1f, "textFadeTime", 1f, "textDuration", 1f, "targetScene", "MainMenu");
        }

        private static void BuildWin()
        {
            Context();
            var canvas = Build.Object("Canvas", ui: true);
            Text("Title", canvas, "Ты выбрался. Enter - в меню");
            Build.Object("MenuLoader").Add<LoadMainMenuFromInput>();
        }

        private static void BuildMenu()
        {
            Context();
            var canvas = Build.Object("Canvas", ui: true);
            Text("Title", canvas, "Лифт");
            var loader = Build.Object("SceneLoader").Add<SceneLoader>();
            var close = Build.Object("CloseGame").Add<CloseGame>();
            Button("Play", canvas, "Играть", () => loader.LoadScene(Game));
            Button("Quit", canvas, "Выйти", close.Close);
        }
    }
}
