/*
 * Holds the player's config and per-stage progress, and persists them to one binary file with
 * fixed-size slots. Awake writes a default file when none exists and then loads it. Load always
 * rebuilds fresh objects through Reset before reading, and ClearStage updates release flags and
 * saves at once. A file with an older stored version is read in a 100-stage layout, migrated into
 * the bonus-stage array, backed up and rewritten.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;

public class SaveManager : Singleton<SaveManager>
{

	// ============================================================================
	// プロパティ
	// ============================================================================
	/** 
	 * バージョン
	 */ 
	private static long _Version	= 201510151523;

	/** 
	 * コンフィグサイズ
	 */ 
	private static readonly int CONFIG_SIZE = 256;

	/** 
	 * ステージサイズ
	 */ 
	private static readonly int STAGE_SIZE	= 16;

	/** 
	 * ステージ最大
	 */ 
	private static readonly int STAGE_MAX	= 512;

	/** 
	 * ボーナスステージ最大
	 */ 
	private static readonly int BONUS_STAGE_MAX	= 50;

	/** 
	 * コンフィグ
	 */ 
	[System.Serializable]
	public class ConfigData
	{
        /// <summary>
        /// Config fields. The file order is fixed by Save and Load below, not by the order of
        /// declaration.
        /// </summary>
        public bool IsTutorial1 = false;
        public bool IsTutorial2 = false;

        public int RecordSelectStageIndex = 1;

		public bool IsBgm = true;
        /// <summary>
        /// Sized from GIMMICK_TUTORIAL_STAGE_NO, so changing that table's length moves the config
        /// bytes that follow these flags.
        /// </summary>
        public bool[] IsGimmickTutorial = new bool[ Define.GIMMICK_TUTORIAL_STAGE_NO.Length ];

        public bool IsReview = false;

        public long Version = 0;


		/** 
		 * セーブ
		 */
		public void Save( BinaryWriter w )
		{
            // Layout: a 4-byte stage index, three 1-byte flags, one byte per gimmick flag, the
            // review flag, then the 8-byte version. With N gimmick flags this uses 16 + N of the
            // 256 reserved bytes.
            w.Write( RecordSelectStageIndex );

            w.Write( IsBgm );
            w.Write( IsTutorial1 );
            w.Write( IsTutorial2 );

            for ( int i = 0; i < Define.GIMMICK_TUTORIAL_STAGE_NO.Length; i++ ) {
                w.Write( IsGimmickTutorial[i] );
            }

            w.Write( IsReview );

            w.Write( Version );
        }

		/** 
		 * ロード
		 */
		public void Load( BinaryReader r )
		{
			// Must read in exactly the order Save writes.
			RecordSelectStageIndex = r.ReadInt32();

			IsBgm = r.ReadBoolean();
			IsTutorial1 = r.ReadBoolean();
			IsTutorial2 = r.ReadBoolean();

            for ( int i = 0; i < Define.GIMMICK_TUTORIAL_STAGE_NO.Length; i++ ) {
                IsGimmickTutorial[ i ] = r.ReadBoolean();
            }

            IsReview = r.ReadBoolean();

			Version = r.ReadInt64();
		}
	}

	/** 
	 * ステージ
	 */
	[System.Serializable]
	public class StageData
	{
		public bool IsClear = false;
		public bool IsReleased = false;

        public bool IsHint = false;


		/** 
		 * セーブ
		 */
		public void Save( BinaryWriter w )
		{
			// Three 1-byte flags, written into a 16-byte slot.
			w.Write( IsClear );
			w.Write( IsReleased );

            w.Write( IsHint );
        }

		/** 
		 * ロード
		 */
		public void Load( BinaryReader r )
		{
			IsClear = r.ReadBoolean();
			IsReleased = r.ReadBoolean();

            IsHint = r.ReadBoolean();
        }

        /// <summary>
        /// コピー
        /// </summary>
        public static void Copy( StageData src, ref StageData dest )
        {
            // dest is passed by ref, so the caller's array element is replaced by a new copy
            // rather than shared with src.
            dest = new StageData();

            dest.IsClear = src.IsClear;
            dest.IsHint = src.IsHint;
            dest.IsReleased = src.IsReleased;
        }
	}

	// ============================================================================
	// 処理記述
	// ============================================================================
	[Button( "Save", "セーブ" )]
	public int SaveButton;

	[Button( "Load", "ロード" )]
	public int LoadButton;

	[Button( "Reset", "リセット" )]
	public int ResetButton;

	public ConfigData		Config;
	/// <summary>
	/// Indexed directly by stage number. Every element stays null until Reset fills it.
	/// </summary>
	public StageData[]		Stage = new StageData[ STAGE_MAX ];
	public StageData[]		BonusStage = new StageData[ BONUS_STAGE_MAX ];


	void Awake()
	{
		// Load opens the file with FileMode.Open, which throws when the file is missing, so a
		// default file is written first.
		if ( !File.Exists( Define.SAVE_FILE ) )
		{
			InitData();
		}

		Load();
	}

	void Start()
	{
	}

	void Update()
	{
	}

	/** 
	 * セーブ
	 */
	public void Save()
	{
		using ( FileStream stream = new FileStream( Define.SAVE_FILE, FileMode.OpenOrCreate, FileAccess.Write ) )
		{
			using ( BinaryWriter w = new BinaryWriter( stream ) )
			{
				// Slot offsets: config at 0, stage i at 256 + 16 × i, and bonus stage i at 256 +
				// 16 × 512 + 16 × i. So stage 10 starts at 416 and bonus stage 0 at 8448.
				int pos = 0;

				Config.Save( w );
				pos += CONFIG_SIZE;

				// Seeking to the next slot boundary after each record keeps every record at a
				// fixed offset, whatever its length.
				w.Seek( pos, SeekOrigin.Begin );

				foreach ( StageData data in Stage )
				{
					data.Save( w );
					pos += STAGE_SIZE;

					w.Seek( pos, SeekOrigin.Begin );
				}

                foreach ( StageData data in BonusStage ) {
                    data.Save( w );
                    pos += STAGE_SIZE;

                    w.Seek( pos, SeekOrigin.Begin );
                }
            }
		}
	}

	/** 
	 * ロード
	 */
	public void Load()
	{
		// Starts from fresh objects, so fields the file does not cover stay at their defaults,
		// such as stages past 99 in the older layout.
		this.Reset();

		bool doSave = false;

		using ( FileStream stream = new FileStream( Define.SAVE_FILE, FileMode.Open, FileAccess.Read ) )
		{
			using ( BinaryReader r = new BinaryReader( stream ) )
			{
				int pos = 0;

				Config.Load( r );
				pos += CONFIG_SIZE;

				stream.Seek( pos, SeekOrigin.Begin );

                // This is the same value as _Version. Older files hold only 100 stage records and
                // no bonus array.
                if ( Config.Version < 201510151523 )
                {
					for ( int i = 0; i < 100; i++ )
					{
						Stage[i].Load( r );
						pos += STAGE_SIZE;

						stream.Seek( pos, SeekOrigin.Begin );
					}

					doSave = true;

					Config.Version = _Version;

					// Moves stages 77 to 85 (nine entries, since the bound is inclusive) into
					// BonusStage[1] to [9] and clears the originals.
					int src = 77;
					int count = 8;

					int dest_idx = 1;

					for ( int i = src; i <= src + count; i++ ) {

						StageData.Copy( Stage[ i ], ref BonusStage[ dest_idx ] );

						Stage[ i ] = new StageData();

						dest_idx++;
					}

					// If the eighth bonus entry was released, stages 76 to 80 are released and
					// BonusStage[9] is closed again.
					if ( BonusStage[ 8 ].IsReleased ) {
						for ( int i = 76; i <= 80; i++ ) {
							Stage[ i ].IsReleased = true;
						}

						BonusStage[ 9 ].IsReleased = false;
					}


                    // バックアップ
                    string file_path = Define.SAVE_FILE;
                    // The backup name gets "_0" before the last dot, so "save.dat" becomes
                    // "save_0.dat".
                    file_path = file_path.Insert( file_path.LastIndexOf( "." ), "_0" );
                    File.Copy( Define.SAVE_FILE, file_path );
                }
                else {
					foreach ( StageData data in Stage )
						{
						data.Load( r );
						pos += STAGE_SIZE;

						stream.Seek( pos, SeekOrigin.Begin );
						}

                    foreach ( StageData data in BonusStage ) {
						data.Load( r );
						pos += STAGE_SIZE;

						stream.Seek( pos, SeekOrigin.Begin );
                        }
                }
			}
		}

		// Runs after the reader is closed and writes the migrated data in the new layout with the
		// new version, so the next Load takes the normal path.
		if ( doSave )
		{
			Save();
		}
	}

	/** 
	 * リセット
	 */
	private void Reset()
	{
		// Builds STAGE_MAX and BONUS_STAGE_MAX new records, so every slot that Save and Load touch
		// is non-null.
		Config = new ConfigData();

		Stage = new StageData[ STAGE_MAX ];
        BonusStage = new StageData[ BONUS_STAGE_MAX ];

        for ( int i = 0; i < STAGE_MAX; i++ )
		{
			Stage[ i ] = new StageData();
		}

        for ( int i = 0; i < BONUS_STAGE_MAX; i++ ) {
            BonusStage[ i ] = new StageData();
        }
    }

	/** 
	 * データの初期化
	 */
	public void InitData()
	{
		Reset();

		// バージョン設定
		Config.Version = _Version;

		// BGMフラグ設定
		Config.IsBgm = true;

		// 解放する
		Stage[ 1 ].IsReleased = true;

		// Stage 1 is the only stage open in a new save, and the file is written at once.
		Save();
	}

	/** 
	 * ステージクリア
	 */
	public void ClearStage( int stage_no, out int release_start, out int release_end )
	{
		// -1 in both out values means there is nothing new to announce. A range is returned only
		// when a block of stages opens for the first time.
		release_start = release_end = -1;

        // Numbers below BONUS_STAGE_INDEX index Stage directly. Higher numbers are offset into
        // BonusStage and unlock nothing.
        if ( stage_no < Define.BONUS_STAGE_INDEX ) {
			// クリアフラグ
            Stage[ stage_no ].IsClear = true;
        }

        if ( stage_no >= Define.BONUS_STAGE_INDEX ) {
            BonusStage[ stage_no - Define.BONUS_STAGE_INDEX ].IsClear = true;
        }
        else if ( stage_no == 1 ) {
            Config.IsTutorial1 = true;
            Stage[ 2 ].IsReleased = true;
        }
        else if ( stage_no == 2 ) {
            // Stage 1 opens stage 2, and stage 2 opens stages 3 to 20 at once; neither reports a
            // range.
            Config.IsTutorial2 = true;

            for ( int i = 3; i <= 20; i++ ) {
                Stage[ i ].IsReleased = true;
            }
        }
        else if ( stage_no <= 75 ) {
			// 解放ステージ数とクリアステージ数を算出する

			// 現在のステージの節を算出
            int section = (stage_no - 1 ) / 10;
            // Blocks of ten up to stage 75. For example, stage 14 gives section 1 and the block 11
            // to 20.
            int section_start = section * 10 + 1;
            int section_end = ( section + 1 ) * 10;

            if ( section_end >= 75 ) {
                section_end = 75;
            }

            // クリアステージ数の算出
            int clear_stage_counter = 0;

            // The target is 70% of the block size, truncated: 7 of 10 for a full block, and
            // (int)3.5 = 3 for the short block 71 to 75.
            for( int i = section_start; i <= section_end; i++ )
            {
				if ( Stage[ i ].IsClear )
				{
                    clear_stage_counter++;
				}
            }

			// 算出したステージのクリア数條節のクリア率が70%を超えた場合
            if ( clear_stage_counter >= (int)((section_end - section_start + 1) / 10.0f  * 7.0f) ) {
				// 次の節のステージを解放

                section_start += 10;
                // The next block is the following ten, again capped at 75. From the last block the
                // start becomes 81, which takes the else branch and opens 76 to 80 instead.
                section_end += 10;

                if ( section_end >= 75 ) {
                    section_end = 75;
                }

				// 節の最大ステージを超えている場合は解放処理しない
                if ( section_start <= 75 ) {
                    if ( !Stage[ section_start ].IsReleased )
                    {
                        release_start = section_start;
						release_end = section_end;
					}

                    for ( int i = section_start; i <= section_end; i++ ) {
                        Stage[ i ].IsReleased = true;
                    }

                    // For the first block, when BonusStage[1] is still closed, the announcement
                    // switches to the bonus stage index with end -1, replacing the range just set.
                    if ( section == 0 && !BonusStage[ section + 1 ].IsReleased ) {
                        release_start = Define.BONUS_STAGE_INDEX;
                        release_end = -1;
                    }
                }
                else
                {
                    if ( !Stage[ 76 ].IsReleased )
                    {
                        for ( int i = 76; i <= 80; i++ )
                        {
                            Stage[ i ].IsReleased = true;
                        }

                        release_start = 76;
                        release_end = 80;
                    }
				}

				// Each block that reaches its target also releases BonusStage[section + 1]; for
				// example, block 11 to 20 releases BonusStage[2].
				BonusStage[ section + 1 ].IsReleased = true;
			}
		}
		else
		{
			// 76以降は5つで解放
            int section = (stage_no - 1 ) / 5;
            // From 76 on, blocks are five stages and need 3 clears. Stage 78 lies in block 76 to
            // 80, and with 3 cleared it opens 81 to 85.
            int section_start = section * 5 + 1;
            int section_end = ( section + 1 ) * 5;

            int clear_stage_counter = 0;

            for( int i = section_start; i <= section_end; i++ )
            {
				if ( Stage[ i ].IsClear )
				{
                    clear_stage_counter++;
				}
            }

            if ( clear_stage_counter >= 3 ) {
                section_start += 5;
                section_end += 5;

                if ( section_end >= STAGE_MAX ) {
                    section_end = STAGE_MAX;
                }

                if ( section_start <= STAGE_MAX ) {
                    // A range is reported only the first time the block opens, and only when it
                    // starts below Define.MAX_STAGE.
                    if ( !Stage[ section_start ].IsReleased && section_start < Define.MAX_STAGE ) {
                        release_start = section_start;
                        release_end = section_end;
                    }

                    for ( int i = section_start; i <= section_end; i++ ) {
                        Stage[ i ].IsReleased = true;
                    }
                }
			}
        }
		
		// Every clear is saved at once, bonus clears included.
		Save();
    }
}
