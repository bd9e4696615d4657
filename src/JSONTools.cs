/*
 * Helpers that build sample store and world objects in code and log them as JSON, giving a
 * starting text for data files. Nothing is loaded or saved: each method only fills objects and
 * writes the serialized result to the Unity console. The output shape follows the public fields
 * and properties of StoreInventory, StoreItem, WorldData and LevelData as Json.NET serializes
 * them. The store sample has the same StoreInventory shape that Store.InitializeStore deserializes
 * from its starting text asset.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public static class JSONTools {

    /// <summary>
    /// Builds two characters and two hats. Fields not set here keep their defaults and appear that
    /// way in the JSON: itemID is 0 for every item and itemDetails is null.
    /// </summary>
    public static void DumpSampleStoreJSON() {
        
        StoreInventory inventory = new StoreInventory();

        // The lists must be created before adding to them, because StoreInventory leaves chars and
        // hats null.
        inventory.chars = new List<StoreItem>();
        inventory.chars.Add(new StoreItem());
        inventory.chars.Add(new StoreItem());

        inventory.chars[0].coinCost = 50;
        inventory.chars[1].coinCost = 100;
        inventory.chars[0].displayName = "Chibi";
        inventory.chars[1].displayName = "Wrestler";
        inventory.chars[0].purchased = false;
        inventory.chars[0].purchased = false;
        inventory.chars[1].spriteName = "wrestler";
        inventory.chars[0].spriteName = "chibi";
        inventory.chars[1].modelPrefab = "Mexican Wrestler";
        inventory.chars[0].modelPrefab = "Chibi Girl";

        // Hats get no modelPrefab, so that field serializes as null for them.
        inventory.hats = new List<StoreItem>();
        inventory.hats.Add(new StoreItem());
        inventory.hats.Add(new StoreItem());

        inventory.hats[0].coinCost = 50;
        inventory.hats[1].coinCost = 100;
        inventory.hats[0].displayName = "Chibi";
        inventory.hats[1].displayName = "Wrestler";
        inventory.hats[0].purchased = false;
        inventory.hats[0].purchased = false;
        inventory.hats[1].spriteName = "wrestler";
        inventory.hats[0].spriteName = "chibi";

        // SerializeObject without a Formatting argument writes no indentation, so the console
        // shows the whole inventory on one line.
        Debug.Log(JsonConvert.SerializeObject(inventory));

    }

    /// <summary>
    /// Builds one world with twelve tracks. The first three have indexes 0 to 2 and no comingSoon
    /// flag; the remaining nine are flagged comingSoon. Each track's preview name follows the world
    /// name plus a two-digit track number.
    /// </summary>
    public static void DumpSampleWorlDataJSON() {
        WorldData worldData = new WorldData();

        worldData.worldName = "Vegas";

        LevelData levelData1 = new LevelData();
        levelData1.displayName = "Track 01";
        // Indexes here start at zero, so Track 01 gets 0.
        levelData1.levelIndex = 0;
        levelData1.packedSpritePreview = "VegasLevel01";

        LevelData levelData2 = new LevelData();
        levelData2.displayName = "Track 02";
        levelData2.levelIndex = 1;
        levelData2.packedSpritePreview = "VegasLevel02";

        LevelData levelData3 = new LevelData();
        levelData3.displayName = "Track 03";
        levelData3.levelIndex = 2;
        levelData3.packedSpritePreview = "VegasLevel03";

        LevelData levelData4 = new LevelData();
        levelData4.displayName = "Track 04";
        levelData4.levelIndex = 1;
        levelData4.packedSpritePreview = "VegasLevel04";
        // comingSoon is set only from the fourth track onward; the first three leave it unset.
        levelData4.comingSoon = true;

        LevelData levelData5 = new LevelData();
        levelData5.displayName = "Track 05";
        levelData5.levelIndex = 1;
        levelData5.packedSpritePreview = "VegasLevel05";
        levelData5.comingSoon = true;

        LevelData levelData6 = new LevelData();
        levelData6.displayName = "Track 06";
        levelData6.levelIndex = 1;
        levelData6.packedSpritePreview = "VegasLevel06";
        levelData6.comingSoon = true;

        LevelData levelData7 = new LevelData();
        levelData7.displayName = "Track 07";
        levelData7.levelIndex = 1;
        levelData7.packedSpritePreview = "VegasLevel07";
        levelData7.comingSoon = true;

        LevelData levelData8 = new LevelData();
        levelData8.displayName = "Track 08";
        levelData8.levelIndex = 1;
        levelData8.packedSpritePreview = "VegasLevel08";
        levelData8.comingSoon = true;

        LevelData levelData9 = new LevelData();
        levelData9.displayName = "Track 09";
        levelData9.levelIndex = 1;
        levelData9.packedSpritePreview = "VegasLevel09";
        levelData9.comingSoon = true;

        LevelData levelData10 = new LevelData();
        levelData10.displayName = "Track 10";
        levelData10.levelIndex = 1;
        levelData10.packedSpritePreview = "VegasLevel10";
        levelData10.comingSoon = true;

        LevelData levelData11 = new LevelData();
        levelData11.displayName = "Track 11";
        levelData11.levelIndex = 1;
        levelData11.packedSpritePreview = "VegasLevel11";
        levelData11.comingSoon = true;

        LevelData levelData12 = new LevelData();
        levelData12.displayName = "Track 12";
        levelData12.levelIndex = 1;
        levelData12.packedSpritePreview = "VegasLevel12";
        levelData12.comingSoon = true;


        // The array order, not levelIndex, decides the order of levelData in the output.
        List<LevelData> levels = new List<LevelData>(new LevelData[]{ levelData1, levelData2, levelData3, levelData4, levelData5, levelData6, levelData7, levelData8, levelData9, levelData10, levelData11, levelData12});
        worldData.levelData = levels;
        
        // The whole world, with all twelve tracks, is logged as a single JSON line.
        Debug.Log(JsonConvert.SerializeObject(worldData));
    }

}
