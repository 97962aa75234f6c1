/*
 * Save data and SaveManager's rules: the first run creates the file, what is saved comes back
 * at the next run, an old version's file is migrated with a backup, and ClearStage's releases.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests
{
    static string File0(string data) => Path.Combine(data, "savedata.bin");

    [Fact]
    public void FirstRunCreatesSaveAndNextRunGetsItBack()
    {
        string data = null;
        GameRun.Start(d => data = d);
        var save = SaveManager.Instance;
        Assert.True(File.Exists(File0(data)));
        Assert.True(save.Stage[1].IsReleased);
        Assert.False(save.Stage[2].IsReleased || save.Config.IsTutorial1);
        Assert.True(save.Config.IsBgm);
        Assert.Equal(201510151523, save.Config.Version);

        // everything the file holds, changed and saved
        save.Config.RecordSelectStageIndex = 7;
        save.Config.IsBgm = false;
        save.Config.IsTutorial1 = save.Config.IsTutorial2 = save.Config.IsReview = true;
        save.Config.IsGimmickTutorial[5] = true;
        save.Stage[7].IsReleased = save.Stage[99].IsClear = save.Stage[511].IsHint = true;
        save.BonusStage[49].IsReleased = true;
        save.Save();

        // the next run on that file opens the recorded stage with the same data
        GameRun.Start(d => File.Copy(File0(data), File0(d)));
        save = SaveManager.Instance;
        Assert.Equal(7, GameManager.Instance.StageNo);
        Assert.False(save.Config.IsBgm);
        Assert.True(save.Config.IsTutorial1 && save.Config.IsTutorial2 && save.Config.IsReview);
        Assert.Equal(new[] { false, false, false, false, false, true }, save.Config.IsGimmickTutorial);
        Assert.True(save.Stage[7].IsReleased && save.Stage[99].IsClear && save.Stage[511].IsHint && save.BonusStage[49].IsReleased);
        Assert.False(save.Stage[99].IsReleased || save.Stage[511].IsClear || save.BonusStage[48].IsReleased);
    }

    /// <summary>The old version's file: the same config at 0 (an older Version), then 100 stages of 16 bytes from 256.</summary>
    static byte[] OldFile()
    {
        var m = new MemoryStream();
        using (var w = new BinaryWriter(m))
        {
            w.Write(5);                                 // RecordSelectStageIndex
            w.Write(true); w.Write(true); w.Write(true); // IsBgm, IsTutorial1, IsTutorial2
            for (int i = 0; i < Define.GIMMICK_TUTORIAL_STAGE_NO.Length; i++) w.Write(false);
            w.Write(false);                             // IsReview
            w.Write(201505010000L);                     // Version
            for (int i = 0; i < 100; i++)
            {
                w.Seek(256 + i * 16, SeekOrigin.Begin);
                w.Write(i >= 1 && i <= 77 || i == 84 || i == 85);  // IsClear
                w.Write(i >= 1 && i <= 86);                        // IsReleased
                w.Write(i == 77);                                  // IsHint
            }
            w.Write(new byte[13]);                      // pads the last stage to 16 bytes
        }
        return m.ToArray();
    }

    [Fact]
    public void OldVersionMigratesStagesFrom77ToBonusWithBackup()
    {
        byte[] old = OldFile();
        string data = null;
        GameRun.Start(d => { data = d; File.WriteAllBytes(File0(d), old); });
        var save = SaveManager.Instance;

        Assert.Equal(old, File.ReadAllBytes(Path.Combine(data, "savedata_0.bin")));
        Assert.Equal(5, GameManager.Instance.StageNo);
        Assert.Equal(201510151523, save.Config.Version);
        Assert.True(save.Stage[76].IsClear && save.Stage[86].IsReleased);
        // 77..85 became bonus stages 1..9
        Assert.True(save.BonusStage[1].IsClear && save.BonusStage[1].IsReleased && save.BonusStage[1].IsHint);
        Assert.True(save.BonusStage[8].IsClear && save.BonusStage[8].IsReleased);
        Assert.True(save.BonusStage[9].IsClear);
        Assert.False(save.BonusStage[0].IsReleased || save.BonusStage[10].IsReleased);
        // bonus 8 released: 76..80 stay released (cleared no more), bonus 9 is locked again
        Assert.True(save.Stage[77].IsReleased && save.Stage[80].IsReleased);
        Assert.False(save.Stage[77].IsClear || save.Stage[77].IsHint || save.Stage[81].IsReleased);
        Assert.False(save.BonusStage[9].IsReleased);

        // migrated once: the file is saved in the new version (another load would fail to copy the backup)
        save.Load();
        Assert.True(save.BonusStage[1].IsHint && !save.Stage[77].IsClear);
    }

    [Fact]
    public void ClearStageReleasesByItsRules()
    {
        GameRun.Start();
        var save = SaveManager.Instance;
        int start, end;

        // stage 1 releases stage 2 and records tutorial 1; stage 2 releases 3..20 and records tutorial 2
        save.ClearStage(1, out start, out end);
        Assert.True(save.Stage[1].IsClear && save.Stage[2].IsReleased && save.Config.IsTutorial1);
        Assert.False(save.Stage[3].IsReleased);
        save.ClearStage(2, out start, out end);
        Assert.True(save.Stage[3].IsReleased && save.Stage[20].IsReleased && save.Config.IsTutorial2);
        Assert.False(save.Stage[21].IsReleased);

        // a section of ten: 6 of 11..20 cleared release nothing, the 7th (70 %) releases 21..30 and bonus 2
        for (int i = 11; i <= 16; i++) save.ClearStage(i, out start, out end);
        Assert.Equal(-1, start);
        Assert.False(save.Stage[21].IsReleased || save.BonusStage[2].IsReleased);
        save.ClearStage(17, out start, out end);
        Assert.Equal((21, 30), (start, end));
        Assert.True(save.Stage[21].IsReleased && save.Stage[30].IsReleased && save.BonusStage[2].IsReleased);
        Assert.False(save.Stage[31].IsReleased);
        save.ClearStage(18, out start, out end);
        Assert.Equal(-1, start);                        // already released: nothing announced

        // section 1..10 announces its bonus stage
        for (int i = 3; i <= 7; i++) save.ClearStage(i, out start, out end);
        Assert.Equal((Define.BONUS_STAGE_INDEX, -1), (start, end));
        Assert.True(save.Stage[11].IsReleased && save.BonusStage[1].IsReleased);

        // past 75: 71..75 is a section of five, 3 cleared release 76..80 and bonus 8
        save.ClearStage(71, out start, out end);
        save.ClearStage(72, out start, out end);
        Assert.False(save.Stage[76].IsReleased);
        save.ClearStage(73, out start, out end);
        Assert.Equal((76, 80), (start, end));
        Assert.True(save.Stage[80].IsReleased && save.BonusStage[8].IsReleased);
        Assert.False(save.Stage[81].IsReleased);

        // from 76 by fives: 3 of 76..80 release 81..85
        save.ClearStage(76, out start, out end);
        save.ClearStage(77, out start, out end);
        Assert.False(save.Stage[81].IsReleased);
        save.ClearStage(78, out start, out end);
        Assert.Equal((81, 85), (start, end));
        Assert.True(save.Stage[85].IsReleased);
        Assert.False(save.Stage[86].IsReleased);

        // a bonus stage is cleared in the bonus list; every clear is saved
        save.ClearStage(Define.BONUS_STAGE_INDEX + 2, out start, out end);
        save.Load();
        Assert.True(save.BonusStage[2].IsClear && save.Stage[78].IsClear && save.Stage[85].IsReleased);
    }
}
