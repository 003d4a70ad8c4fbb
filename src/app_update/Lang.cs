/*
 * Supplies every player-facing string of the game by key, in English and Japanese, from a
 * dictionary built into the component. MainRoutine.Start selects the language with SetLang from
 * the saved optionLanguage, and callers then ask with GetText, usually passing -1 to get the
 * selected language. Achievement builds keys as "achievement" + i for its twenty rows, and
 * MainRoutine uses the notice keys when a life is lost or a level is cleared. Texts may hold
 * newlines that split them into lines on screen; Look prints those as " | ".
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The achievement keys run from 0 to 19, one per row of Achievement's limit table, each with a
/// matching _desc key for its description line.
/// </summary>
public class Lang : MonoBehaviour
{
	// Each key's text in English (0) and Japanese (1)
	Dictionary<string, string[]> texts = new Dictionary<string, string[]> {
		{ "option_chance_v0", new string[] { "Easy", "かんたん" } },
		{ "option_chance_v1", new string[] { "Normal", "ふつう" } },
		{ "option_chance_v2", new string[] { "Hard", "むずかしい" } },
		{ "option_lang_name", new string[] { "English", "日本語" } },
		{ "option_bg_v0", new string[] { "Blue", "ブルー" } },
		{ "option_bg_v1", new string[] { "Rainbow", "レインボー" } },
		{ "option_bg_v2", new string[] { "Random", "ランダム" } },
		{ "option_bg_v3", new string[] { "Off", "オフ" } },
		{ "option_online", new string[] { "Online scores", "オンラインスコア" } },
		{ "option_reset", new string[] { "Reset scores", "スコアをリセット" } },
		{ "option_tutorial", new string[] { "Tutorial", "チュートリアル" } },
		{ "option_timed_on", new string[] { "Timed", "タイム制" } },
		{ "option_timed_off", new string[] { "Zen", "禅モード" } },
		{ "menu_start", new string[] { "Start", "スタート" } },
		{ "menu_zenmode", new string[] { "Zen mode", "禅モード" } },
		{ "hud_gameover", new string[] { "Game over", "ゲームオーバー" } },
		{ "score_level", new string[] { "Level", "レベル" } },
		{ "score_score", new string[] { "Score", "スコア" } },
		{ "score_combos", new string[] { "Combos", "コンボ数" } },
		{ "score_bestcombo", new string[] { "Best combo", "最高コンボ" } },
		{ "score_besttime", new string[] { "Best time", "ベストタイム" } },
		{ "score_time", new string[] { "Time", "タイム" } },
		{ "score_online", new string[] { "Online", "オンライン" } },
		{ "score_local", new string[] { "Local", "ローカル" } },
		{ "score_achievements", new string[] { "Achievements", "実績" } },
		{ "about", new string[] {
				"Squards\n\nClear the field in pairs: tap two tiles of one symbol\nin one row or column with nothing between them.\nQuick pairs raise the multiplier, pairs bring bonuses,\nand each level gives less time.",
				"Squards\n\n同じ記号のタイルを2枚ずつ消してフィールドをクリア。\n同じ行か列にあり、間に何もない2枚をタップします。\n素早く消すと倍率が上がり、ペアでボーナスが現れ、\nレベルごとに時間が短くなります。" } },
		{ "gamesign", new string[] { "Squards", "Squards" } },
		{ "achievement0", new string[] { "Pair Hunter", "ペアハンター" } },
		{ "achievement0_desc", new string[] { "Pairs removed", "消したペア" } },
		{ "achievement1", new string[] { "Regular", "常連" } },
		{ "achievement1_desc", new string[] { "Games started", "始めたゲーム" } },
		{ "achievement2", new string[] { "Climber", "クライマー" } },
		{ "achievement2_desc", new string[] { "Levels cleared", "クリアしたレベル" } },
		{ "achievement3", new string[] { "Multiplier Master", "倍率マスター" } },
		{ "achievement3_desc", new string[] { "Best multiplier", "最高倍率" } },
		{ "achievement4", new string[] { "Chain Reaction", "連鎖反応" } },
		{ "achievement4_desc", new string[] { "Multiplier rises", "倍率が上がった回数" } },
		{ "achievement5", new string[] { "Curious", "好奇心" } },
		{ "achievement5_desc", new string[] { "Hints asked for", "使ったヒント" } },
		{ "achievement6", new string[] { "Second Thoughts", "考え直し" } },
		{ "achievement6_desc", new string[] { "Pairs undone", "取り消したペア" } },
		{ "achievement7", new string[] { "Fresh Start", "再出発" } },
		{ "achievement7_desc", new string[] { "Fields regenerated", "作り直したフィールド" } },
		{ "achievement8", new string[] { "High Scorer", "ハイスコアラー" } },
		{ "achievement8_desc", new string[] { "Best game score", "1ゲームの最高得点" } },
		{ "achievement9", new string[] { "Against the Clock", "時間との戦い" } },
		{ "achievement9_desc", new string[] { "Lives lost to the clock", "時間切れで失ったライフ" } },
		{ "achievement10", new string[] { "Tile Tapper", "タイルたたき" } },
		{ "achievement10_desc", new string[] { "Background tiles tapped", "タップした背景タイル" } },
		{ "achievement11", new string[] { "Devoted", "熱中" } },
		{ "achievement11_desc", new string[] { "Time played", "プレイ時間" } },
		{ "achievement12", new string[] { "Marathon", "マラソン" } },
		{ "achievement12_desc", new string[] { "Longest game", "最長ゲーム" } },
		{ "achievement13", new string[] { "Full House", "フルハウス" } },
		{ "achievement13_desc", new string[] { "All five bonuses at once", "5つのボーナスを同時に" } },
		{ "achievement14", new string[] { "Swapper", "入れ替え名人" } },
		{ "achievement14_desc", new string[] { "Swap bonuses received", "獲得した入れ替えボーナス" } },
		{ "achievement15", new string[] { "Remover", "消去名人" } },
		{ "achievement15_desc", new string[] { "Remove bonuses received", "獲得した消去ボーナス" } },
		{ "achievement16", new string[] { "Shuffler", "シャッフル名人" } },
		{ "achievement16_desc", new string[] { "Shuffle bonuses received", "獲得したシャッフルボーナス" } },
		{ "achievement17", new string[] { "Rewinder", "巻き戻し名人" } },
		{ "achievement17_desc", new string[] { "Revert bonuses received", "獲得した巻き戻しボーナス" } },
		{ "achievement18", new string[] { "Skipper", "スキップ名人" } },
		{ "achievement18_desc", new string[] { "Skip bonuses received", "獲得したスキップボーナス" } },
		{ "achievement19", new string[] { "Point Collector", "ポイントコレクター" } },
		{ "achievement19_desc", new string[] { "Points scored in all", "獲得した総得点" } },
		{ "bonus_swap", new string[] { "Swap bonus: swap two tiles", "入れ替えボーナス：2枚を入れ替え" } },
		{ "bonus_remove", new string[] { "Remove bonus: a tile and its twin", "消去ボーナス：同じ記号の2枚を消す" } },
		{ "bonus_shuffle", new string[] { "Shuffle bonus: mix the tiles", "シャッフルボーナス：タイルを混ぜる" } },
		{ "bonus_replay", new string[] { "Revert bonus: tiles go back", "巻き戻しボーナス：タイルを元の位置へ" } },
		{ "bonus_skip", new string[] { "Skip bonus: next level", "スキップボーナス：次のレベルへ" } },
		{ "tip_skip", new string[] { "Level skipped, one life more", "レベルをスキップ、ライフ+1" } },
		{ "notify_level", new string[] { "Level", "レベル" } },
		{ "notify_life", new string[] { "Time is up: a life lost", "時間切れ：ライフ-1" } },
		{ "tutorial_0", new string[] { "Clear the field by removing\ntiles in pairs", "タイルを2枚ずつ消して\nフィールドをクリアしよう" } },
		{ "tutorial_1", new string[] { "A pair is two tiles of one symbol\nin one row or one column", "ペアは同じ行か列にある\n同じ記号の2枚" } },
		{ "tutorial_2", new string[] { "Nothing may stand\nbetween the two tiles", "2枚の間に\n他のタイルがあってはいけない" } },
		{ "tutorial_3", new string[] { "Tap one tile, then its partner:\nthe pair goes and scores", "1枚をタップしてから相手をタップ：\nペアが消えて得点" } },
		{ "tutorial_4", new string[] { "Pairs in quick succession\nraise the multiplier", "素早く続けて消すと\n倍率が上がる" } },
		{ "tutorial_5", new string[] { "Pairs bring bonuses:\ntap a bonus to use it", "ペアを消すとボーナスが出る：\nタップして使おう" } },
		{ "tutorial_exit", new string[] { "Exit tutorial", "チュートリアル終了" } }
	};

	/// <summary>
	/// Stays 0, English, until SetLang is called; nothing here reads PlayerPrefs, so
	/// MainRoutine.Start's SetLang call decides the language for the session.
	/// </summary>
	int currentLang;

	/// <summary>
	/// A negative lang means the selected language; 0 or 1 picks one directly whatever is selected.
	/// With currentLang 1, GetText("menu_start", -1) gives "スタート" and GetText("menu_start", 0)
	/// gives "Start". An unknown key makes the dictionary indexer throw KeyNotFoundException, and a
	/// lang above 1 runs past the two-entry array.
	/// </summary>
	public string GetText (string key, int lang)
	{
		return texts [key] [lang < 0 ? currentLang : lang];
	}

	/// <summary>
	/// Takes the value as it stands; only 0 and 1 are valid, because later GetText(key, -1) calls
	/// index the text array with it. Only texts fetched afterward change; strings already handed
	/// out stay in the old language.
	/// </summary>
	public void SetLang (int lang)
	{
		currentLang = lang;
	}
}
