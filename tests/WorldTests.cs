// In the world. Interactives and effects are level content and not written, so
// each test builds the object with the components its code looks up, puts it at the player and
// drives it as the engine would: the trigger message, the 互动 key (R), 确认 (Return) held on a
// panel, a click on a panel's item, or an animation event sent as a message.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class WorldTests
{
    private static GameManage Game => BaseSingleManage<GameManage>.Instance;

    /// <summary>An interactive object at the player, in the player's trigger.</summary>
    private static T Place<T>(PlayerController player, string name = null, System.Action<T> setUp = null) where T : Component
    {
        // Place builds the object the way the player's trigger expects to meet it. It gets the
        // InteractiveItem tag, a Rigidbody and a BoxCollider, and is named after its component
        // unless a name is passed. The Door test passes "Door".
        GameObject go = new GameObject(name ?? typeof(T).Name) { tag = "InteractiveItem" };
        // The object stays inactive while its components are added and setUp runs. Unity runs
        // Awake and OnEnable on activation, so they see the values setUp assigned, such as the
        // lift's speed and points, instead of the defaults.
        go.SetActive(false);
        go.transform.position = player.transform.position;
        go.AddComponent<Rigidbody>();
        Collider collider = go.AddComponent<BoxCollider>();
        T component = go.AddComponent<T>();
        setUp?.Invoke(component);
        go.SetActive(true);
        // One frame lets the new component's Start run before the player is told of the contact.
        Engine.Run(1);
        // No physics contact is simulated, so the player's OnTriggerEnter is called directly with
        // the new collider. This puts the object in the player's reach, so the next R press
        // targets it.
        Engine.Invoke(player, "OnTriggerEnter", collider);
        return component;
    }

    private static void Hold(KeyCode key, int frames)
    {
        // Hold keeps the key down for the given number of frames, which is how the held 确认 on the
        // upgrade and unlock panels is timed.
        Devices.Press(key);
        Engine.Run(frames);
        Devices.Release(key);
        // Two frames after the release let code that reacts to the key going up run before the
        // caller asserts.
        Engine.Run(2);
    }

    private static string Text<T>(string name) where T : Component =>
        Harness.Find<T>().GetComponentsInChildren<Text>(true).First(t => t.name == name).text;

    private static int Pooled(string name) =>
        Engine.Roots().Where(g => g.name == "Pool").SelectMany(g => g.GetComponentsInChildren<Transform>(true)).Count(t => t.name.StartsWith(name));

    private static Effect_CurrencyController Drop(PlayerController player, CurrencyTypeEnum type, bool landed = true)
    {
        // The prefab path is built from the enum name, for example Prefabs/SceneEffect/Effect_金币.
        string path = "Prefabs/SceneEffect/Effect_" + type;
        // The pooled prefab is given its CurrencyType before anything is created from it, so the
        // drop carries the requested type.
        Harness.PoolEffect<Effect_CurrencyController>(path).CurrencyType = type;
        Effect_CurrencyController drop = null;
        // The drop is created three units to the player's right. The callback is the only way the
        // test gets hold of the created effect.
        ToolExpand.CreateEffect(path, null, player.transform.position + Vector3.right * 3, Quaternion.identity, e => drop = (Effect_CurrencyController)e);
        // Five frames give CreateEffect time to run its callback, so drop is set before it is
        // used.
        Engine.Run(5);
        if (landed)
        {
            // falling onto the ground, as the physics would bring it
            drop.GetComponent<Rigidbody>().velocity = Vector3.down;
            // A downward velocity and a stay against a Ground-tagged collider are what mark the
            // drop as landed. With landed false neither happens, which the in-the-air test relies
            // on.
            Engine.Invoke(drop, "OnTriggerStay", new GameObject("Ground") { tag = "Ground" }.AddComponent<BoxCollider>());
        }
        return drop;
    }

    [Fact]
    public void LandedCurrencyReachingThePlayerRaisesMoneyOrCrystalsOnTheHud()
    {
        PlayerController player = Harness.NewGame();
        // Each of the three landed drops is touched by the player's collider. That is one coin and
        // two crystals, each adding one, so the expected tally below is (1, 2).
        Engine.Invoke(Drop(player, CurrencyTypeEnum.金币), "OnTriggerStay", player.GetComponent<Collider>());
        Engine.Invoke(Drop(player, CurrencyTypeEnum.水晶), "OnTriggerStay", player.GetComponent<Collider>());
        Engine.Invoke(Drop(player, CurrencyTypeEnum.水晶), "OnTriggerStay", player.GetComponent<Collider>());
        // Forty frames let the pickups run through to the player data and the HUD texts.
        Engine.Run(40);
        Assert.Equal((1, 2), (player.PlayerData.MoneyCount, player.PlayerData.CrystalCount));
        Assert.Equal("1", Text<UI_PlayerNumericalDataPanelController>("MoneyCount_Text"));
        Assert.Equal("2", Text<UI_PlayerNumericalDataPanelController>("CrystalCount_Text"));
        Assert.Empty(Harness.Exceptions);
    }

    [Fact]
    public void CurrencyStillInTheAirIsNotPickedUp()
    {
        PlayerController player = Harness.NewGame();
        // This drop never meets the ground, so it is still in the air when the player touches it.
        Effect_CurrencyController coin = Drop(player, CurrencyTypeEnum.金币, landed: false);
        Engine.Invoke(coin, "OnTriggerStay", player.GetComponent<Collider>());
        Assert.Equal(0, player.PlayerData.MoneyCount);
        // The untouched drop is still active and the money count stays at 0.
        Assert.True(coin.gameObject.activeSelf);
    }

    [Fact]
    public void ShopMedicalKitIsBoughtOnlyWhenTheMoneySufficesAndCostsItsPrice()
    {
        PlayerController player = Harness.NewGame();
        GameObject kit = new GameObject("Item_ShopMedicalKit") { tag = "InteractiveItem" };
        kit.AddComponent<Rigidbody>();
        kit.AddComponent<BoxCollider>();
        kit.AddComponent<Item_ShopMedicalKitController>();
        // The kit is pushed into the pool under the path the shop room asks for. The room then
        // reuses this object, and the test can watch it directly.
        BaseSingleManage<PoolManage>.Instance.Push("Prefabs/Item/Item_ShopMedicalKit", kit);
        // CreateRoomPrefab(0, null) fills the room. After five frames the kit is active and its
        // price text reads 200.
        new GameObject("ShopRoom").AddComponent<ShopRoomController>().CreateRoomPrefab(0, null);
        Engine.Run(5);
        Assert.True(kit.activeSelf);
        Assert.Equal("200", Text<UI_ShopItemMoneyCountTextController>("MoneyCount_Text"));

        // HP 30 and money 150 are below the 200 price. The first R must change nothing: money
        // stays 150, HP stays 30 and the kit stays.
        player.PlayerData.HP = 30;
        player.UpdateMoneyCountData(150);
        // The kit was not made by Place, so the player is told of it here by hand.
        Engine.Invoke(player, "OnTriggerEnter", kit.GetComponent<Collider>());
        Harness.Keys(KeyCode.R);
        Assert.Equal((150, 30f, true), (player.PlayerData.MoneyCount, player.PlayerData.HP, kit.activeSelf));
        // The added 100 makes 250. Buying leaves 250 − 200 = 50, heals HP to 100 and removes the
        // kit.
        player.UpdateMoneyCountData(100);
        Harness.Keys(KeyCode.R);
        Assert.Equal((50, 100f, false), (player.PlayerData.MoneyCount, player.PlayerData.HP, kit.activeSelf));
        Assert.Empty(Harness.Exceptions);
    }

    [Fact]
    public void StrengthenChestAppliesTheChosenStrengthenAndOpensOnce()
    {
        PlayerController player = Harness.NewGame();
        // IsAllowUse must be true for the chest to open at all. No other box data is filled in.
        Place<ChooseStrengthenTreasureInteractiveController>(player).InitTreasureBox(new RandomMapTreasureBoxDataClass { IsAllowUse = true });
        Harness.Keys(KeyCode.R);
        UI_ChooseStrengthenTreasurePanelController panel = Harness.Find<UI_ChooseStrengthenTreasurePanelController>();
        Assert.True(panel.gameObject.activeSelf);
        // Clicking the HP strengthen card is expected to raise MaxHP to 150, close the panel and
        // give input back.
        Pointer.Click(Harness.Find<CanvasGroup>("HPStrengthenPanel").gameObject);
        Engine.Run(5);
        Assert.Equal(150, player.PlayerData.MaxHP);
        Assert.False(panel.gameObject.activeSelf);
        Assert.True(player.AllowInputEvent);
        // A second R on the same chest leaves the panel closed, so the chest opens only once.
        Harness.Keys(KeyCode.R);
        Assert.False(panel.gameObject.activeSelf);
        Assert.Empty(Harness.Exceptions);
    }

    [Fact]
    public void AttributeChestGivesTheClickedAttributeAndCloses()
    {
        PlayerController player = Harness.NewGame();
        ChoosePlayerAdditionalAttributeInteractiveController box = Place<ChoosePlayerAdditionalAttributeInteractiveController>(player);
        box.InitTreasureBox(new RandomMapTreasureBoxDataClass { IsAllowUse = true, AllowRandomCount = -1 });
        Harness.Keys(KeyCode.R);
        // The offered items are collected from every root, and three are expected.
        UI_ChoosePlayerAdditionalAttributeItemController[] offered = Engine.Roots().SelectMany(g => g.GetComponentsInChildren<UI_ChoosePlayerAdditionalAttributeItemController>()).ToArray();
        Assert.Equal(3, offered.Length);
        // The box's first list entry is taken before the click, so the test can check that
        // clicking the first offered item marks exactly that entry.
        PlayerAdditionalAttributeItemSaveFileDataClass first = box.RandomMapTreasureBoxData.PlayerAdditionalAttributeItemList[0];
        Pointer.Click(offered[0].gameObject);
        Engine.Run(5);
        Assert.True(first.IsAttributeItemCheck);
        // Exactly one item in the player's fixed attribute list ends up checked.
        Assert.Single(player.FixedTotalPlayerAdditionalAttributeItemList, i => i.IsAttributeItemCheck);
        Assert.False(box.AllowInteractive);
        Assert.True(player.AllowInputEvent);
    }

    [Theory]
    [InlineData(TreasureBoxTypeEnum.金币宝箱, "Effect_Coin", 20, 30)]
    [InlineData(TreasureBoxTypeEnum.水晶宝箱, "Effect_Crystal", 3, 8)]
    public void CurrencyChestGivesTheCurrencyOfItsTypeOnce(TreasureBoxTypeEnum type, string drop, int least, int most)
    {
        PlayerController player = Harness.NewGame();
        Place<CurrencyTreasureInteractiveController>(player).InitTreasureBox(new RandomMapTreasureBoxDataClass { IsAllowUse = true, TreasureBoxType = type });
        Harness.Keys(KeyCode.R);
        // Counting pool clones named like the expected drop gives the number spawned, which must
        // fall within the type's range.
        int given = Pooled(drop);
        Assert.InRange(given, least, most);
        // "Effect_C" also matches the other currency. An equal count shows no coins came from a
        // crystal chest, and no crystals from a coin chest.
        Assert.Equal(given, Pooled("Effect_C"));
        Harness.Keys(KeyCode.R);
        // A second R adds no clones, so the chest pays out once.
        Assert.Equal(given, Pooled(drop));
    }

    [Fact]
    public void TalentUpgradeSpendsCrystalsRaisesTheTalentAndIsKeptInTheSave()
    {
        PlayerController player = Harness.NewGame();
        // The save directory is read before quitting, so the reboot loads the same save.
        string dataDir = System.Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        // Both first-guide dialogues are marked done, so R opens the upgrade panel. Without these
        // flags the same controller runs its dialogue, as the guide test at the end shows.
        Game.IsEndFirstTimeDialogueFirstNPC = Game.IsEndSecondTimeDialogueFirstNPC = true;
        player.UpdateCrystalCountData(10);
        Place<PlayerTalentUpgradeInteractiveController>(player);
        Harness.Keys(KeyCode.R);
        Assert.True(Harness.Find<UI_PlayerTalentUpgradePanelController>().gameObject.activeSelf);
        // the centred card is the money kept on death, 10 crystals a level; 确认 held spends one every 0.2 s
        Hold(KeyCode.Return, 60);
        // Sixty frames of holding spend six of the ten crystals. The talent has not reached its
        // level yet, so its count is still 0.
        Assert.Equal((0, 6), (player.PlayerData.DeathKeepMoneyCount.CurrentCount, player.PlayerData.DeathKeepMoneyCount.CurrentCostCrystalCount));
        // The further hold spends the last four crystals. The level is bought, the count becomes
        // 50, and the HUD shows 0 crystals.
        Hold(KeyCode.Return, 100);
        Assert.Equal(50, player.PlayerData.DeathKeepMoneyCount.CurrentCount);
        Assert.Equal(0, player.PlayerData.CrystalCount);
        Assert.Equal("0", Text<UI_PlayerTalentUpgradePanelController>("Text_PlayerCrystalCount"));

        // Escape closes the panel before Quit, which saves. Boot with the same directory and
        // Return (Continue) then load the save back.
        Harness.Keys(KeyCode.Escape);
        Harness.Quit();
        Harness.Boot(dataDir);
        Harness.Keys(KeyCode.Return);
        // Loading the player can take many frames, so this waits up to 1000 for PlayerData before
        // reading the kept talent.
        Assert.True(Engine.RunUntil(() => BaseSingleManage<PlayerManage>.Instance.PlayerData != null, 1000));
        Assert.Equal(50, BaseSingleManage<PlayerManage>.Instance.PlayerData.DeathKeepMoneyCount.CurrentCount);
    }

    [Fact]
    public void UnlockSpendsCrystalsAndUnlocksTheBlueprintInTheCatalogue()
    {
        PlayerController player = Harness.NewGame();
        Game.IsEndFirstTimeDialogueSecondNPC = Game.IsEndSecondTimeDialogueSecondNPC = true;
        // The first blueprint to unlock is paired with its catalogue item through the scene icon
        // path.
        UnlockWearItemDataClass blueprint = Game.TotalNeedUnlockItemData[0];
        PlayerWearItemDataClass item = Game.TotalItemData.Find(i => i.ItemSceneIconResourcePath == blueprint.UnlockItemSceneIconResourcePath);
        Assert.False(item.IsUnlock);
        // Marking the blueprint obtained is what lets the unlock panel open; the no-blueprint test
        // leaves this unset.
        blueprint.IsHadGet = true;
        // Five crystals more than the price are given, so exactly five remain once the unlock is
        // paid.
        player.UpdateCrystalCountData(blueprint.UnlockCrystalCount + 5);
        Place<UnlockWearItemInteractiveController>(player);
        Harness.Keys(KeyCode.R);
        UI_UnlockWearItemPanelController panel = Harness.Find<UI_UnlockWearItemPanelController>();
        Assert.True(panel.gameObject.activeSelf);
        // The hold lasts 15 frames for each crystal of the price, long enough for the whole cost
        // to be spent.
        Hold(KeyCode.Return, 15 * blueprint.UnlockCrystalCount);
        Assert.True(item.IsUnlock);
        Assert.Equal(blueprint.UnlockCrystalCount, blueprint.CurrentCostCrystalCount);
        Assert.Equal(5, player.PlayerData.CrystalCount);
        Assert.False(panel.gameObject.activeSelf);
        Assert.True(player.AllowInputEvent);
        Assert.Empty(Harness.Exceptions);
    }

    [Fact]
    public void UnlockWithNoBlueprintObtainedOnlySaysSo()
    {
        PlayerController player = Harness.NewGame();
        Game.IsEndFirstTimeDialogueSecondNPC = Game.IsEndSecondTimeDialogueSecondNPC = true;
        Place<UnlockWearItemInteractiveController>(player);
        Harness.Keys(KeyCode.R);
        // With no blueprint obtained the unlock panel is never created, so Find returns null and
        // the NPC dialogue shows instead.
        Assert.Null(Harness.Find<UI_UnlockWearItemPanelController>());
        Assert.True(Harness.Find<UI_NPCDialoguePanelController>().gameObject.activeSelf);
    }

    [Fact]
    public void RecoveryItemHeldHealsHalfTheMaxHPAndUsesOneItem()
    {
        PlayerController player = Harness.NewGame();
        // the first level of healing items, as the second guide gives it
        player.PlayerData.MaxRecoveryHPItemCount.CostCrystal(player.PlayerData.MaxRecoveryHPItemCount.CurrentMaxCostCrystalCount);
        player.UpdateUpgradePlayerRecoveryHPItemUI();
        ToolExpand.IPlayerWearItemController item = player.PlayerData.PlayerWearItem[0];
        Assert.Equal(3, item.UseWearItemCount);
        player.PlayerData.HP = 20;
        // Holding F starts the use animation. Its status is checked before the clip's event is
        // sent by hand.
        Devices.Press(KeyCode.F);
        Engine.Run(5);
        Assert.Equal(CharacterAnimationStatusEnum.不可打断使用道具, player.CurrentAnimationStatus);
        Engine.Send(player, "UseRecoveryHPItem");   // the use clip's animation event
        Devices.Release(KeyCode.F);
        Engine.Run(40);
        // The expected HP is 20 + 50 = 70, half of a MaxHP of 100. The item count drops from 3 to
        // 2.
        Assert.Equal((70f, 2f), (player.PlayerData.HP, item.UseWearItemCount));
        Assert.Equal("2", Text<UI_PlayerUIPanelController>("Text_ItemCount"));
        Assert.Equal(CharacterAnimationStatusEnum.待机, player.CurrentAnimationStatus);
        Assert.Empty(Harness.Exceptions);
    }

    [Fact]
    public void FountainRestoresHPOnceAndOnlyWhenNeeded()
    {
        PlayerController player = Harness.NewGame();
        RecoveryHPInteractiveController fountain = Place<RecoveryHPInteractiveController>(player);
        // At full HP the fountain does not start, so it is not interacting.
        Harness.Keys(KeyCode.R);
        Assert.False(fountain.IsInteractiveing);
        player.PlayerData.HP = 25;
        Harness.Keys(KeyCode.R);
        // At 25 HP the fountain restores HP to 100. A third press at 25 HP then leaves it at 25,
        // so it works once.
        Assert.Equal(100, player.PlayerData.HP);
        player.PlayerData.HP = 25;
        Harness.Keys(KeyCode.R);
        Assert.Equal(25, player.PlayerData.HP);
    }

    [Fact]
    public void DoorOpensOnTheKeyAndClosesAfterItsTime()
    {
        PlayerController player = Harness.NewGame();
        DoorInteractiveController door = Place<DoorInteractiveController>(player, "Door");
        Animator animator = door.gameObject.AddComponent<Animator>();
        Harness.Keys(KeyCode.R);
        // While the door stands open its collider is off and the Animator is in the open state.
        Assert.False(door.GetComponent<Collider>().enabled);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.OpenDoorDoor"));
        // After 100 frames the door has closed itself: collider back on, close state playing.
        Engine.Run(100);
        Assert.True(door.GetComponent<Collider>().enabled);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.CloseDoorDoor"));
        Engine.Send(door, "CloseDoorEnd");   // the close clip's animation event lets it open again
        Assert.False(door.IsInteractiveing);
    }

    [Fact]
    public void OneWayTeleportMovesThePlayerToItsPoint()
    {
        PlayerController player = Harness.NewGame();
        OneWayTeleportInteractiveController teleport = Place<OneWayTeleportInteractiveController>(player);
        teleport.TelePortPoint = new GameObject("TelePortPoint").transform;
        teleport.TelePortPoint.position = new Vector3(300, 40, 0);
        Harness.Keys(KeyCode.R);
        // The teleport runs over many frames, so this waits up to 1000 for it to finish before
        // checking the position.
        Assert.True(Engine.RunUntil(() => !teleport.IsInteractiveing, 1000));
        Assert.Equal(new Vector3(300, 40, 0), player.transform.position);
        Assert.True(player.AllowInputEvent);
    }

    /// <summary>A lift at the player, going from there to 10 units up, with the player on it.</summary>
    private static LiftMovingController Lift(PlayerController player, out Transform bottom, out Transform top)
    {
        bottom = new GameObject("Bottom").transform;
        top = new GameObject("Top").transform;
        bottom.position = player.transform.position;
        top.position = player.transform.position + Vector3.up * 10;
        Transform[] points = { bottom, top };
        // Speed 25 and the two points are set through setUp, before the lift is activated.
        LiftMovingController lift = Place<LiftMovingController>(player, "Lift", l => (l.MovingSpeed, l.NextMovePoints) = (25, points));
        // The lift is told the player's collider entered it, so the player counts as riding it.
        Engine.Invoke(lift, "OnTriggerEnter", player.GetComponent<Collider>());
        return lift;
    }

    [Fact]
    public void LiftCarriesThePlayerToItsNextPoint()
    {
        PlayerController player = Harness.NewGame();
        LiftMovingController lift = Lift(player, out Transform bottom, out Transform top);
        Harness.Keys(KeyCode.R);
        Assert.Equal(top.position, lift.transform.position);
        // The player's height is compared to one decimal place only.
        Assert.Equal(top.position.y, player.transform.position.y, 1);
        Assert.False(lift.IsInteractiveing);
        // After the trip, the lift's next target is the bottom point.
        Assert.Same(bottom, lift.MovingTarget);
    }

    [Fact]
    public void LiftLeftBehindMidTripEndsTheTripAndCanBeUsedAgain()
    {
        PlayerController player = Harness.NewGame();
        LiftMovingController lift = Lift(player, out Transform bottom, out Transform top);
        Devices.Press(KeyCode.R);
        // Three frames of R start the trip without finishing the 10-unit climb.
        Engine.Run(3);
        Devices.Release(KeyCode.R);
        Assert.True(lift.IsInteractiveing);
        // Moving the player 400 units away leaves the lift behind mid-trip. Within two frames the
        // trip ends, and the target is set to the bottom as after a full trip.
        player.transform.position += Vector3.right * 400;
        Engine.Run(2);
        Assert.False(lift.IsInteractiveing);
        Assert.Same(bottom, lift.MovingTarget);
    }

    [Fact]
    public void TrapsHurtThePlayerTheyTouch()
    {
        PlayerController player = Harness.NewGame();
        GameObject spikes = new GameObject("GroundSpikes");
        spikes.AddComponent<Rigidbody>();
        spikes.transform.position = player.transform.position + Vector3.right;
        MovingObjectTrap_GroundSpikesController trap = spikes.AddComponent<MovingObjectTrap_GroundSpikesController>();
        trap.PlayerHurtValue = 15;
        Engine.Invoke(trap, "OnTriggerEnter", player.GetComponent<Collider>());
        // The spikes' 15 damage takes HP from 100 to 85.
        Assert.Equal(85, player.PlayerData.HP);
        Engine.Run(200);

        // a trap that throws shuriken: each hurts by the trap's value and is gone on the hit
        const string path = "Prefabs/SceneTrapObject/Cliff/Effect_Shuriken";
        Effect_SceneTrap_CliffShurikenController shuriken = Harness.PoolEffect<Effect_SceneTrap_CliffShurikenController>(path);
        GameObject thrower = new GameObject("ShurikenTrap");
        // The thrower is kept inactive while its path, one-second interval and damage of 20 are
        // set, as Place does.
        thrower.SetActive(false);
        AutoCreateTrapController auto = thrower.AddComponent<AutoCreateTrapController>();
        (auto.TrapResourcePrefabPath, auto.CreateIntervalTime, auto.PlayerHurtValue) = (path, 1, 20);
        thrower.SetActive(true);
        // The pooled shuriken becomes active once the trap throws it. This waits up to 100 frames.
        Assert.True(Engine.RunUntil(() => shuriken.gameObject.activeSelf, 100));
        Engine.Invoke(shuriken, "OnTriggerEnter", player.GetComponent<Collider>());
        Engine.Run(2);
        // The shuriken's 20 damage takes HP from 85 to 65, and the hit removes it.
        Assert.Equal(65, player.PlayerData.HP);
        Assert.False(shuriken.gameObject.activeSelf);

        // a trap right above the player knocks it to one side
        Assert.True(Engine.RunUntil(() => !player.IsAfterHurtAvoidBeHurt, 500));
        GameObject above = new GameObject("Trap");
        above.AddComponent<Rigidbody>();
        // The trap sits two units straight above the player's body, so it has no left or right
        // side to push from.
        above.transform.position = player.BodyDirection.position + Vector3.up * 2;
        SceneTrapController overhead = above.AddComponent<SceneTrapController>();
        (overhead.PlayerHurtValue, overhead.AttackForce) = (5, new Vector3(10, 10));
        Engine.Invoke(overhead, "OnTriggerEnter", player.GetComponent<Collider>());
        // The overhead trap's 5 damage gives 60. The knock-back still yields a real horizontal
        // velocity.
        Assert.Equal(60, player.PlayerData.HP);
        Assert.False(float.IsNaN(player.rb.velocity.x));
        Assert.Empty(Harness.Exceptions);
    }

    [Fact]
    public void LoadSceneTeleportGoesThroughTheTransferStation()
    {
        PlayerController player = Harness.NewGame();
        LoadGameSceneInteractiveController portal = Place<LoadGameSceneInteractiveController>(player);
        portal.GameScene = GameSceneEnum.城堡;
        // The stay message puts the player in the portal's range before R is pressed.
        Engine.Invoke(portal, "OnTriggerStay", player.GetComponent<Collider>());
        Harness.Keys(KeyCode.R);
        // Changing scene takes frames, so this waits up to 500 for the transfer station to be
        // active and then checks the stored next scene.
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == Game.TransferStationScene, 500));
        Assert.Equal(GameSceneEnum.城堡, Game.NextGameScene);
    }

    [Fact]
    public void GuideDialogueRunsToItsEndAndItsPageIsReadInTheBook()
    {
        PlayerController player = Harness.NewGame();
        // The guide's dialogue flags are not set this time, so the talent controller starts its
        // dialogue by itself within 100 frames, with no key pressed.
        Place<PlayerTalentUpgradeInteractiveController>(player, "Guide");
        Engine.Run(100);
        UI_NPCDialoguePanelController dialogue = Harness.Find<UI_NPCDialoguePanelController>();
        Assert.True(dialogue.gameObject.activeSelf);
        Assert.False(player.AllowInputEvent);
        // Eight Returns step through the dialogue's lines. The wait after them covers the panel
        // closing and input coming back.
        for (int line = 0; line < 8; line++)
        {
            Harness.Keys(KeyCode.Return);
        }
        Assert.True(Engine.RunUntil(() => player.AllowInputEvent, 500));
        Assert.False(dialogue.gameObject.activeSelf);

        Place<BookPanelInteractiveController>(player);
        Harness.Keys(KeyCode.R);
        Assert.True(Harness.Find<UI_BookPanelController>().gameObject.activeSelf);
        // The book's page list then holds a page with the text shown in the guide's dialogue.
        Assert.Contains(Game.BookPageList, page => page.Contains("元素石"));
        Assert.Empty(Harness.Exceptions);
    }
}
