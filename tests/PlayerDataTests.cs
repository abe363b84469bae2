/*
 * The two progress stores: stages, unlocking, saving and VIP.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

public class PlayerDataTests : SceneTest
{
    [Fact]
    public void TenthFinishedStageUnlocksTheNextLevelAndIsSaved()
    {
        Start();
        RENRIRENPlayerData data = RENRIRENPlayerData.instance;
        // The loop finishes nine distinct stages in levels 0 and 5, which is one short of
        // unlocking level 1.
        for (int stage = 0; stage < 9; stage++)
        {
            data.FinishStage(0, stage);
            data.FinishStage(5, stage);
        }
        Assert.False(data.CheckLevelUnlock(1));
        // Stage 12 is the tenth distinct finish in level 0, so level 1 unlocks; the ten finishes
        // in level 5, the last of six entries, leave levelUnlock unchanged.
        data.FinishStage(0, 12);
        data.FinishStage(5, 12);
        Assert.True(data.CheckLevelUnlock(1));
        Assert.Equal(new[] { 1, 1, 0, 0, 0, 0 }, data.levelUnlock);

        // After a restart, the count of 10, stage 12's status and the unlock are all read back
        // from the saved file.
        Start();
        Assert.Equal(10, RENRIRENPlayerData.instance.CheckFinishCountInLevel(0));
        Assert.Equal(1, RENRIRENPlayerData.instance.GetLevelStatus(0)[12]);
        Assert.True(RENRIRENPlayerData.instance.CheckLevelUnlock(1));
    }

    [Fact]
    public void OlderStoreWritesAStageOnceAndReadsItBack()
    {
        Start();
        // On a fresh data path the older store starts with 10 hints.
        Assert.Equal(10, RENRIRENPlayerData2.instance.NumberOfHints);
        RENRIRENPlayerData2.instance.SetLevelCrossed(3, 7);
        // Crossing the same stage twice still counts as one crossed stage.
        RENRIRENPlayerData2.instance.SetLevelCrossed(3, 7);
        Assert.Equal(1, RENRIRENPlayerData2.instance.stageCrossedForOneLevel(3));

        Start();
        Assert.True(RENRIRENPlayerData2.instance.IsStageCrossed(3, 7));
        Assert.False(RENRIRENPlayerData2.instance.IsStageCrossed(3, 8));
        // Level 15 is a key in LEVELUNLOCKED and stays at 0 without VIP.
        Assert.Equal(0, RENRIRENPlayerData2.instance.LEVELUNLOCKED[15]);
    }

    [Fact]
    public void OlderStoreRefusesATypeOutsideItsBinder()
    {
        // The file is written with a System.Version, so loading it at Start must throw a
        // SerializationException instead of returning player data.
        using (FileStream file = File.Create(dataPath + "/userInfo3.dat"))
        {
            new BinaryFormatter().Serialize(file, new System.Version(1, 2));
        }
        Assert.Throws<SerializationException>(() => Start());
    }

    [Fact]
    public void VipAtLoadUnlocksEveryLevelInBothStores()
    {
        // VIP is set before Start, so at load every entry in levelUnlock becomes 1, and 15 of the
        // older store's levels are marked unlocked.
        RENRIRENVipManager.SetIsVIP(true);
        Start();
        Assert.All(RENRIRENPlayerData.instance.levelUnlock, unlocked => Assert.Equal(1, unlocked));
        Assert.Equal(15, RENRIRENPlayerData2.instance.LEVELUNLOCKED.Values.Count(unlocked => unlocked == 1));
    }
}
