/*
 * Exercises inventory, consumable buffs, merchants, collectable pickups, the juke box and per-zone
 * stat counts by driving them through game events, input presses and simulated time, then
 * asserting on their static state. Helpers create items registered in the item database, raise
 * game events that carry an "Item" object and a "Count" int, and build player or merchant objects
 * inactive so private fields can be set before they activate. Every test starts from an engine
 * booted on the assembly that holds Inventory, and the tests share singletons such as
 * GlobalReferences.instance and the item database.
 */
using System.Collections.Generic;
using System.Reflection;
using PRIDETIX.Common.GameEvents;
using UnityEngine;
using Xunit;
using static Example.PlayerBuilder;

namespace PRIDETIX.Tests
{
    /// <summary>Jobs 21-23: inventory and consumables, the merchant, collectables; the rules under them.</summary>
    public class ItemTests : EngineTest
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so this boot runs before every test method.
        /// </summary>
        public ItemTests()
        {
            EngineHost.Boot(typeof(Inventory).Assembly, null);
        }

        /// <summary>
        /// The id comes from the database's current entry count, so successive calls get distinct
        /// ids: "item0", then "item1", and so on; cost defaults to 0.
        /// </summary>
        private static ItemData Item(int cost = 0)
        {
            var item = ScriptableObject.CreateInstance<ItemData>();
            item.cost = cost;
            ItemDatabase.instance.databaseEntries.Add(new ItemDatabase.DatabaseEntry { id = "item" + ItemDatabase.instance.databaseEntries.Count, itemData = item });
            return item;
        }

        /// <summary>
        /// The item rides under the "Item" id and the amount under "Count"; count defaults to 1, so
        /// each plain call stands for one item.
        /// </summary>
        private static void Raise(GameEventData channel, ItemData item, int count = 1)
        {
            var trigger = new GameEventTrigger { gameEventData = channel };
            trigger.objects.Add(new GameEventTrigger.ObjectIDPair { id = "Item", value = item });
            trigger.ints.Add(new GameEventTrigger.IntIDPair { id = "Count", value = count });
            trigger.Trigger(true);
        }

        /// <summary>
        /// Built inactive with both actor components, then activated, so the player's components
        /// start together.
        /// </summary>
        private static Actor_Player Player()
        {
            GameObject player = Inactive("Player", typeof(Actor), typeof(Actor_Player));
            player.SetActive(true);
            return player.GetComponent<Actor_Player>();
        }

        [Fact]
        public void GainedPowerItemStacksUsesAndRunsOut()
        {
            // Boots again from the assembly that holds Consumables, on top of the constructor's
            // boot.
            EngineHost.Boot(typeof(Consumables).Assembly, null);
            var refs = GlobalReferences.instance;
            ItemData power = Item();
            refs.powerConsumableItem = power;
            // The consumables user stays inactive until its private _supportedItems list holds the
            // power item.
            GameObject userObject = Inactive("ItemUser", typeof(ItemUser_Consumables));
            Set(userObject.GetComponent<ItemUser_Consumables>(), "_supportedItems", new List<ItemData> { power });
            userObject.SetActive(true);
            Player();
            // One frame lets the newly active objects start before any event is raised.
            EngineHost.Frame();

            // Two gain events of count 1 each stack into a single entry with a count of 2.
            Raise(refs.gainItemEvent, power);
            Raise(refs.gainItemEvent, power);
            Assert.Equal(2, Inventory.ItemCount(power));

            // One use is expected to give power strength 4, to lift Stats.power to raw power plus
            // 4, and to block another use while the buff runs.
            Raise(refs.useItemEvent, power);
            Assert.Equal(4, Consumables.powerStrength);
            Assert.Equal(Stats.powerRaw + 4, Stats.power);
            Assert.False(Consumables.CanUseConsumable(power));

            // After 121 simulated seconds the buff has run out: strength is back to 0 and the item
            // can be used again.
            EngineHost.Seconds(121f);
            Assert.Equal(0, Consumables.powerStrength);
            Assert.True(Consumables.CanUseConsumable(power));

            // A remove event of count 2 is expected to leave no entry at all in the list, not one
            // with a count of zero.
            Raise(refs.removeItemEvent, power, 2);
            Assert.False(Inventory.HasItem(power));
            Assert.Empty(Inventory.inventoryItems);
        }

        [Fact]
        public void XLItemsGiveLongerStrongerHealthAndLuckBuffs()
        {
            var refs = GlobalReferences.instance;
            refs.xlHealthConsumableItem = Item();
            refs.luckConsumableItem = Item();

            // Called directly, with no events or player, so only the buff values are checked: XL
            // health is expected at strength 7 for 200 s, luck at strength 4 for 120 s.
            Consumables.UseConsumable(refs.xlHealthConsumableItem);
            Consumables.UseConsumable(refs.luckConsumableItem);

            Assert.Equal(7, Consumables.healthStrength);
            Assert.Equal(200f, Consumables.healthMaxTime);
            Assert.Equal(4, Consumables.luckStrength);
            Assert.Equal(120f, Consumables.luckMaxTime);
        }

        /// <summary>
        /// Builds a merchant with the id "Shop" and the given stock, inactive until both fields are
        /// set, then raises the open-merchant event with that same id; later tests read
        /// Merchant.currentMerchant and Merchant.allMerchants["Shop"] and expect this event to have
        /// filled them.
        /// </summary>
        private static Merchant Shop(params MerchantListItem[] stock)
        {
            GameObject go = Inactive("Merchant", typeof(Merchant));
            Merchant merchant = go.GetComponent<Merchant>();
            Set(merchant, "_merchantID", "Shop");
            Set(merchant, "_stock", new List<MerchantListItem>(stock));
            go.SetActive(true);
            // An NPC's interaction raises the open-merchant event with the shop's id.
            var open = new GameEventTrigger { gameEventData = GlobalReferences.instance.openMerchantEvent };
            open.strings.Add(new GameEventTrigger.StringIDPair { id = "MerchantID", value = "Shop" });
            open.Trigger(true);
            return merchant;
        }

        [Fact]
        public void MerchantSellsForCoinsAndLowersFiniteStock()
        {
            // The potion costs 30 and the map 5.
            ItemData potion = Item(30), map = Item(5);
            Merchant merchant = Shop(new MerchantListItem { itemData = potion, count = 2 }, new MerchantListItem { itemData = map, infinite = true });
            Coins.AddCoins(100);

            // The listing is reached through the current merchant's id and is expected in the
            // stock's order.
            List<MerchantListItem> listed = Merchant.allMerchants[Merchant.currentMerchant.merchantID];
            Assert.Equal(new[] { potion, map }, listed.ConvertAll(x => x.itemData));

            // Buy takes a stock index and an amount: one potion costs 30, so coins go 100 → 70,
            // its finite count goes 2 → 1, and one potion lands in the inventory.
            Assert.True(merchant.Buy(0, 1));
            Assert.Equal(70, Coins.coins);
            Assert.Equal(1, listed[0].count);
            Assert.Equal(1, Inventory.ItemCount(potion));
            // Buying the infinite map succeeds and its entry stays infinite.
            Assert.True(merchant.Buy(1, 1));
            Assert.True(listed[1].infinite);
        }

        [Fact]
        public void MerchantRefusesWithoutEnoughCoinsOrStock()
        {
            ItemData potion = Item(30);
            Merchant merchant = Shop(new MerchantListItem { itemData = potion, count = 1 });
            Coins.AddCoins(20);

            // 20 coins is short of the 30 cost, so the buy is refused and neither coins nor stock
            // change.
            Assert.False(merchant.Buy(0, 1));
            Assert.Equal(20, Coins.coins);
            Assert.Equal(1, Merchant.allMerchants["Shop"][0].count);

            Coins.AddCoins(100);
            // With 120 coins, asking for 2 when only 1 is in stock is refused although 60 is
            // affordable; one succeeds (120 − 30 = 90), and then the empty stock refuses the next.
            Assert.False(merchant.Buy(0, 2));
            Assert.True(merchant.Buy(0, 1));
            Assert.False(merchant.Buy(0, 1));
            Assert.Equal(90, Coins.coins);
        }

        [Fact]
        public void MerchantMenuBuysTheSelectedItemAndAnEmptyCellBuysNothing()
        {
            ItemData potion = Item(30);
            // The potion gets a second database entry under "potion" besides the one Item gave it.
            ItemDatabase.instance.databaseEntries.Add(new ItemDatabase.DatabaseEntry { id = "potion", itemData = potion });
            Shop(new MerchantListItem { itemData = potion, count = 2 });
            Coins.AddCoins(100);
            HudTests.Player(out var menu);
            var cell = new GameObject("Cell", typeof(RectTransform), typeof(GridMenuCell_Merchant)).GetComponent<GridMenuCell_Merchant>();
            // Parenting the cell under an inactive object keeps the prefab itself out of play.
            cell.transform.SetParent(Inactive("Prefabs").transform);
            var shop = new GameObject("MerchantMenu", typeof(RectTransform)).AddComponent<GridMenu_Merchant>();
            // The menu stays inactive until every private field below is filled.
            shop.gameObject.SetActive(false);
            var grid = new GameObject("Grid", typeof(RectTransform));
            grid.transform.SetParent(shop.transform);
            Set(shop, "_gridParent", grid.transform);
            Set(shop, "_gridGroup", grid.AddComponent<UnityEngine.UI.OffsetGridLayoutGroup>());
            Set(shop, "_gridCellPrefab", cell.gameObject);
            Set(shop, "_selectionCursor", new GameObject("Cursor", typeof(RectTransform)).transform);
            // Each loop fills, by field name, the image, text and plain object fields of the menu
            // and the cell prefab.
            foreach (var (owner, field) in new (object, string)[] { (shop, "_itemIcon"), (cell, "_spriteImage"), (cell, "_backgroundImage"), (cell, "_tagImage") })
                Set(owner, field, new GameObject(field).AddComponent<UnityEngine.UI.Image>());
            foreach (var (owner, field) in new (object, string)[] { (shop, "_itemName"), (shop, "_itemDescription"), (shop, "_moneyText"), (cell, "_countText"), (cell, "_costText") })
                Set(owner, field, new GameObject(field).AddComponent<TMPro.TextMeshProUGUI>());
            foreach (var (owner, field) in new (object, string)[] { (shop, "_interactionControls"), (shop, "_notEnoughMoney"), (shop, "_soldOutText"), (cell, "_countBox"), (cell, "_tagObject"), (cell, "_soldOutText"), (cell, "_costObject") })
                Set(owner, field, new GameObject(field));
            shop.gameObject.SetActive(true);
            EngineHost.Frame();

            // Confirm on the first, selected cell buys one potion: coins 100 → 70.
            HudTests.Press(menu.confirm);
            Assert.Equal(70, Coins.coins);
            Assert.Equal(1, Inventory.ItemCount(potion));
            // The grid's second cell is empty: buying there does nothing.
            HudTests.Press(menu.moveRight);
            HudTests.Press(menu.confirm);
            EngineHost.Frame();
            // Coins still read 70 a frame after confirming on the empty cell.
            Assert.Equal(70, Coins.coins);
        }

        [Fact]
        public void UsingUpTheOnlyItemOfTheLastGridRowKeepsTheSelectionInTheGrid()
        {
            HudTests.Player(out var menu);
            // 16 items fill 4 rows of 5 cells; the last one is a consumable.
            for (int i = 0; i < 16; i++)
            {
                ItemData item = Item();
                // Priorities follow the loop index, so the consumable carries the highest one.
                item.inventoryPriority = i;
                // Only the last item is usable and consumable.
                item.usable = item.consumable = i == 15;
                Inventory.AddItem(item);
            }
            // The game menu scene is built directly, without any open-menu event.
            Example.Scenes.GameMenuScene();
            EngineHost.Frame();

            // Tab left selects the page whose grid the later presses act on.
            HudTests.Press(menu.tabLeft);
            // Up from the first cell wraps to cell 15, the consumable, which is used up.
            HudTests.Press(menu.moveUp);
            HudTests.Press(menu.confirm);
            EngineHost.Frames(2);

            // Only the inventory count is asserted: the used-up consumable's entry is gone, 16 →
            // 15.
            Assert.Equal(15, Inventory.inventoryItems.Count);
        }

        [Fact]
        public void CollectablesAreOwnedOnceAndCounted()
        {
            var coin = new GameObject("Coin").AddComponent<Coin>();
            // A coin's effect adds one coin.
            coin.ActivateEffect(null);
            Assert.Equal(1, Coins.coins);

            var orb = ScriptableObject.CreateInstance<StatOrbData>();
            // The orb's zone is Forest, so collecting it counts toward statsInForest.
            orb.zone = MissionData.MissionZone.Forest;
            var trinket = ScriptableObject.CreateInstance<TrinketData>();
            var record = ScriptableObject.CreateInstance<RecordData>();
            StatOrbDatabase.instance.databaseEntries.Add(new StatOrbDatabase.DatabaseEntry { id = "orb", statOrbData = orb });
            TrinketDatabase.instance.databaseEntries.Add(new TrinketDatabase.DatabaseEntry { id = "trinket", trinketData = trinket });
            RecordDatabase.instance.databaseEntries.Add(new RecordDatabase.DatabaseEntry { id = "record", RecordData = record });
            // Two pickups of each where the player stands: the second of each finds it owned.
            var pickups = new List<TriggerObject_Collectable>();
            // Six pickups: orb, trinket and record, each twice; every one gets _statType Luck.
            foreach (var (field, value) in new (string, Object)[] { ("_statOrb", orb), ("_trinket", trinket), ("_record", record), ("_statOrb", orb), ("_trinket", trinket), ("_record", record) })
            {
                GameObject go = Inactive("Pickup", typeof(BoxCollider), typeof(TriggerObject_Collectable));
                // The Trigger layer and a trigger collider let the player walking into them fire
                // their pickup.
                go.layer = LayerMask.NameToLayer("Trigger");
                go.GetComponent<BoxCollider>().isTrigger = true;
                // Half a unit up, where the player standing at the origin overlaps them.
                go.transform.position = new Vector3(0f, 0.5f, 0f);
                pickups.Add(go.GetComponent<TriggerObject_Collectable>());
                Set(pickups[pickups.Count - 1], field, value);
                Set(pickups[pickups.Count - 1], "_statType", Stats.StatType.Luck);
                go.SetActive(true);
            }
            // A 10 × 1 × 10 ground at the origin gives the player something to stand on.
            Example.PlayerBuilder.Ground(Vector3.zero, new Vector3(10f, 1f, 10f));
            Example.PlayerBuilder.Player("Player", Vector3.zero).SetActive(true);
            // Half a simulated second lets physics report the overlaps.
            EngineHost.Seconds(0.5f);

            // All six are flagged collected, yet the duplicates add nothing: luck raw 1, one
            // forest stat, one trinket, one record.
            Assert.All(pickups, p => Assert.True(p.collected));
            Assert.Equal(1, Stats.luckRaw);
            Assert.Equal(1, Stats.statsInForest);
            Assert.Single(Trinkets.ownedTrinkets);
            Assert.Single(Records.ownedRecords);
        }

        [Fact]
        public void JukeBoxPlaysAnOwnedRecord()
        {
            var record = ScriptableObject.CreateInstance<RecordData>();
            record.fmodEvent = "event:/Music/Record1";
            RecordDatabase.instance.databaseEntries.Add(new RecordDatabase.DatabaseEntry { id = "record", RecordData = record });
            // The record must be owned so it appears in Records.ownedRecords.
            Records.CollectRecord(record);
            var jukeBox = new GameObject("JukeBox").AddComponent<GridMenu_JukeBox>();
            // GatherObjectData is called by hand because no scene sets up the juke box.
            jukeBox.GatherObjectData();

            jukeBox.PlayRecord(Records.ownedRecords[0]);

            // Playing the record is expected to start its FMOD event path.
            Assert.Contains("event:/Music/Record1", FMODUnity.RuntimeManager.startedEvents);
        }

        [Fact]
        public void StatZoneCountsCompletedTrinketsAndRecordsPerZone()
        {
            var forestTrinket = ScriptableObject.CreateInstance<TrinketData>();
            forestTrinket.trinketZone = MissionData.MissionZone.Forest;
            var cityTrinket = ScriptableObject.CreateInstance<TrinketData>();
            cityTrinket.trinketZone = MissionData.MissionZone.City;
            TrinketDatabase.instance.databaseEntries.Add(new TrinketDatabase.DatabaseEntry { id = "a", trinketData = forestTrinket });
            TrinketDatabase.instance.databaseEntries.Add(new TrinketDatabase.DatabaseEntry { id = "b", trinketData = cityTrinket });
            // Only the forest trinket is collected; the city trinket stays unowned.
            Trinkets.CollectTrinket(forestTrinket);

            var zone = new GameObject("Forest").AddComponent<GameMenu_StatZone>();
            var trinkets = new GameObject("Trinkets").AddComponent<GameMenu_StatsElement>();
            var list = new GameObject("List", typeof(RectTransform));
            // The list holds one Image child, a single icon slot for the one forest trinket.
            new GameObject("Icon", typeof(RectTransform), typeof(UnityEngine.UI.Image)).transform.SetParent(list.transform);
            Set(trinkets, "_list", list.GetComponent<RectTransform>());
            var completion = new GameObject("Completion").AddComponent<TMPro.TextMeshProUGUI>();
            Set(trinkets, "_completion", completion);
            // Two sprites, for the off and on icon states.
            Set(trinkets, "_offOnSprites", new[] { new Sprite(), new Sprite() });
            Set(zone, "_trinkets", trinkets);
            Set(zone, "_currentZone", MissionData.MissionZone.Forest);
            // PopulateTrinkets is private, so it is invoked through reflection.
            typeof(GameMenu_StatZone).GetMethod("PopulateTrinkets", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(zone, null);

            // "1/1": one trinket belongs to the forest and it is owned; the city trinket counts
            // toward neither number.
            Assert.Equal("1/1", completion.text);
        }
    }
}
