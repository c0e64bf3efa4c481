/*
 * Drives a scrollable song list with four tabs (all, favourite, search and weekly chart) and acts
 * as the EnhancedScroller's delegate. Each load method rebuilds listSongs, sets noticeIndex and
 * the header widgets, then reloads the scroller. The scroller then calls back GetNumberOfCells,
 * GetCellViewSize and GetCellView to build rows from that list. The all-songs tab can insert one
 * placeholder row with id "text_notice", and noticeIndex records its data index so row sizes and
 * shown numbers shift around it. Search text is debounced in Update and filtered incrementally
 * against the previous result. Unlock, star, ad and favourite state come from GameStatic.ins, and
 * a static id table seeds SongData.
 */
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using DG.Tweening;
using GameSparks.Api.Requests;
using GameSparks.Core;

public class ListSongController : MonoBehaviour, IEnhancedScrollerDelegate
{
    /// <summary>
    /// Tab identifiers. currentTab holds one of these, and loadListSong branches on them;
    /// CHART_SONG is set only by loadListSongChart.
    /// </summary>
    public const int ALL_SONGS = 1;
    public const int FAVOURITE_SONGS = 2;
    public const int SEARCH_SONGS = 3;
    public const int CHART_SONG = 4;
    public EnhancedScroller scroller;
    public SongUI songPrefab;
    public SongUI textNoticeSongPrefab;
    public Slider verticalSlider;
    public InputField searchInputField;
    public Toggle toggleSearchSong;
    public Toggle toggleSearchSinger;
    public GameObject searchComponent;
    public Text listSongText;
    public Text timeStartText;
    public Text timeEndText;
    public Text listSongStatus;    
    public SongData songData;
    /// <summary>
    /// Rows handed to the scroller, indexed by data index. In the search tab it is replaced by the
    /// list that getListSongsByName returns, not filled in place.
    /// </summary>
    public List<Song> listSongs = new List<Song>();
    public int currentTab;
    /// <summary>
    /// Seconds counted while the search box holds more than two characters. Update compares it
    /// against a one-second delay.
    /// </summary>
    float lastTimeSearch;
    /// <summary>
    /// Set once a debounced search has run. searchSongValueChange and the two toggle handlers clear
    /// it so the next pause triggers a new search.
    /// </summary>
    bool isSearched;
    /// <summary>
    /// Last chart payload passed to loadListSongChart, kept after the load.
    /// </summary>
    public GSData chartWeeklyData;
    /// <summary>
    /// Scroller's first visible data index, saved in OnDisable and used by reloadData to restore
    /// the position.
    /// </summary>
    int lastDataIndex;

    //data song unlock default
    public static string[] listSongIds = new string[] {
        "michael-jackson_hold-my-hand", "michael-jackson_we-are-the-world", "michael-jackson_billie-jean", "michael-jackson_man-in-the-mirror",
        "michael-jackson_love-never-felt-so-good", "michael-jackson_earth-song", "michael-jackson_the-lady-in-my-life", "michael-jackson_you-are-not-alone",
        "michael-jackson_heal-the-world", "michael-jackson_thriller", "michael-jackson_bad", "adele_someone-like-you",
        "adele_rolling-in-the-deep", "adele_set-fire-to-the-rain", "adele_turning-tables", "adele_skyfall",
        "adele_make-you-feel-my-love", "adele_hometown-glory", "adele_hello", "adele_one-and-only",
        "adele_rumor-has-it", "adele_when-we-were-young", "adele_all-i-ask", "adele_water-under-the-bridge",
        "adele_remedy", "adele_love-in-the-dark", "adele_send-my-love", "alan-walker_faded",
        "alan-walker_alone", "alan-walker_sing-me-to-sleep", "alan-walker_the-spectre", "alan-walker_all-falls-down",
        "alan-walker_tired", "alan-walker_routine", "ariana-grande_no-tears-left-to-cry", "ariana-grande_the-way",
        "ariana-grande_one-last-time", "ariana-grande_almost-is-never-enough", "ariana-grande_problem", "ariana-grande_break-free",
        "ariana-grande_love-me-harder", "ariana-grande_baby-i", "ariana-grande_focus", "ariana-grande_dangerous-woman",
        "ariana-grande_winter-things", "ariana-grande_into-you", "ariana-grande_let-me-love-you", "ariana-grande_moonlight",
        "ariana-grande_beauty-and-the-beast", "ariana-grande_side-to-side", "ariana-grande_best-mistake", "bebe-rexha_meant-to-be",
        "bebe-rexha_ferrari", "britney-spears_criminal", "britney-spears_ooh-la-la", "britney-spears_everytime", "britney-spears_till-the-world-ends",
        "britney-spears_hold-it-against-me", "britney-spears_work-bitch", "britney-spears_pretty-girls", "britney-spears_slumber-party",
        "britney-spears_make-me", "bruno-mars_24k-magic", "bruno-mars_count-on-me", "bruno-mars_finesse", "bruno-mars_grenade", "bruno-mars_it-will-rain",
        "bruno-mars_just-the-way-you-are", "bruno-mars_locked-out-of-heaven", "bruno-mars_marry-you", "bruno-mars_thats-what-i-like",
        "bruno-mars_the-lazy-song", "bruno-mars_treasure", "bruno-mars_versace-on-the-floor", "bruno-mars_when-i-was-your-man",
        "bts_fake-love", "bts_dna", "bts_mic-drop", "bts_dont-leave-me", "bts_singularity", "bts_let-go", "bts_the-truth-untold",
        "camila-cabello_havana", "camila-cabello_never-be-the-same", "camila-cabello_crying-in-the-club", "camila-cabello_consequences",
        "camila-cabello_somethings-gotta-give", "camila-cabello_real-friends", "charlie-puth_one-call-away", "charlie-puth_we-dont-talk-anymore",
        "charlie-puth_attention", "charlie-puth_how-long", "charlie-puth_if-you-leave-me-now", "charlie-puth_change", "despacito",
        "childish-gambino_this-is-america", "drake_gods-plan", "drake_fake-love", "drake_hold-on-were-going-home", "drake_hotline-bling",
        "drake_one-dance", "drake_passionfruit", "drake_signs", "drake_take-care", "demi-lovato_skyscraper", "demi-lovato_give-your-heart-a-break",
        "demi-lovato_let-it-go", "demi-lovato_heart-attack", "demi-lovato_fix-a-heart", "demi-lovato_warrior", "demi-lovato_angels-among-us",
        "demi-lovato_made-in-the-usa", "demi-lovato_neon-lights", "demi-lovato_really-dont-care", "demi-lovato_cool-for-the-summer",
        "demi-lovato_confident", "demi-lovato_stone-cold", "demi-lovato_sorry-not-sorry", "ed-sheeran_perfect", "ed-sheeran_shape-of-you",
        "ed-sheeran_thinking-out-loud", "ed-sheeran_photograph", "ed-sheeran_afire-love", "ed-sheeran_all-of-the-stars", "ed-sheeran_bloodstream",
        "ed-sheeran_castle-on-the-hill", "ed-sheeran_dont", "ed-sheeran_galway-girl", "ed-sheeran_give-me-love", "ed-sheeran_hands-of-gold",
        "ed-sheeran_happier", "ed-sheeran_how-would-you-feel", "ed-sheeran_i-see-fire", "ed-sheeran_kiss-me", "ed-sheeran_lego-house",
        "ed-sheeran_one", "ed-sheeran_save-myself", "ed-sheeran_sing", "ed-sheeran_small-bump", "ed-sheeran_supermarket-flowers",
        "ed-sheeran_the-a-team", "ed-sheeran_the-simpsons-cameo", "ed-sheeran_touch-and-go", "fifth-harmony_worth-it",
        "fifth-harmony_im-in-love-with-a-monster", "fifth-harmony_work-from-home", "fifth-harmony_write-on-me", "harry-styles_dont-let-me-go",
        "harry-styles_sign-of-the-times", "harry-styles_sweet-creature", "imagine-dragons_whatever-it-takes", "imagine-dragons_believer",
        "imagine-dragons_demons", "imagine-dragons_i-dont-know-why", "imagine-dragons_its-time", "imagine-dragons_levitate", "imagine-dragons_next-to-me",
        "imagine-dragons_not-today", "imagine-dragons_on-top-of-the-world", "imagine-dragons_radioactive", "imagine-dragons_rise-up",
        "imagine-dragons_thunder", "imagine-dragons_walking-the-wire", "katy-perry_part-of-me", "katy-perry_the-one-that-got-away",
        "katy-perry_california-gurls", "katy-perry_firework", "katy-perry_et", "katy-perry_last-friday-night", "katy-perry_wide-awake",
        "katy-perry_roar", "katy-perry_dark-horse", "katy-perry_birthday", "katy-perry_unconditionally", "katy-perry_circle-the-drain",
        "katy-perry_walking-on-air", "katy-perry_rise", "katy-perry_chained-to-the-rhythm", "katy-perry_bon-appetit", "katy-perry_witness",
        "justin-bieber_all-around-the-world", "justin-bieber_all-that-matters", "justin-bieber_as-long-as-you-love-me", "justin-bieber_baby",
        "justin-bieber_beauty-and-a-beat", "justin-bieber_boyfriend", "justin-bieber_company", "justin-bieber_die-in-your-arms", "justin-bieber_fa-la-la",
        "justin-bieber_friends", "justin-bieber_heartbreaker", "justin-bieber_ill-show-you", "justin-bieber_love-me-like-you-do",
        "justin-bieber_love-yourself", "justin-bieber_mistletoe", "justin-bieber_never-say-never", "justin-bieber_nothing-like-us", "justin-bieber_pray",
        "justin-bieber_purpose", "justin-bieber_she-dont-like-the-lights", "justin-bieber_sorry", "justin-bieber_that-should-be-me",
        "justin-bieber_the-christmas-song", "justin-bieber_the-feeling", "justin-bieber_what-do-you-mean", "justin-timberlake_mirrors",
        "justin-timberlake_suit-tie", "justin-timberlake_not-a-bad-thing", "justin-timberlake_cry-me-a-river", "justin-timberlake_take-back-the-night",
        "justin-timberlake_what-goes-around-comes-around", "justin-timberlake_cant-stop-the-feeling", "justin-timberlake_say-something", "justin-timberlake_filthy",
        "justin-timberlake_supplies", "lady-gaga_poker-face", "lady-gaga_born-this-way", "lady-gaga_you-and-i", "lady-gaga_alejandro", "lady-gaga_paparazzi",
        "lady-gaga_the-edge-of-glory", "lady-gaga_telephone", "lady-gaga_bad-romance", "lady-gaga_judas", "lady-gaga_marry-the-night", "lady-gaga_applause",
        "lady-gaga_do-what-u-want", "lady-gaga_guy", "lady-gaga_til-it-happens-to-you", "lady-gaga_million-reasons", "lady-gaga_perfect-illusion",
        "lady-gaga_joanne", "lady-gaga_the-cure", "lady-gaga_angel-down", "liam-payne_for-you", "liam-payne_bedroom-floor", "lil-pump_gucci-gang",
        "lil-pump_esskeetit", "louis-tomlinson_back-to-you", "martin-garrix-bebe-rexha_in-the-name-of-love", "martin-garrix_scared-to-be-lonely",
        "martin-garrix_so-far-away", "martin-garrix_there-for-you", "marshmello_alone", "marshmello_friends", "marshmello_spotlight", "marshmello_moving-on",
        "marshmello_danger", "marshmello_fly", "marshmello_love-u", "niall-horan_this-town", "niall-horan_slow-hands", "niall-horan_too-much-to-ask",
        "niall-horan_on-the-loose", "nicki-minaj_starships", "nicki-minaj_super-bass", "nicki-minaj_fly", "nicki-minaj_right-by-my-side", "post-malone_rockstar",
        "post-malone_psycho", "one-direction_what-makes-you-beautiful", "one-direction_one-thing", "one-direction_forever-young", "one-direction_they-dont-know-about-us",
        "one-direction_little-things", "one-direction_i-want", "one-direction_more-than-this", "one-direction_live-while-were-young", "one-direction_moments",
        "one-direction_kiss-you", "one-direction_best-song-ever", "one-direction_gotta-be-you", "one-direction_story-of-my-life", "one-direction_one-way-or-another",
        "one-direction_you-and-i", "one-direction_over-again", "one-direction_up-all-night", "one-direction_na-na-na", "one-direction_steal-my-girl",
        "one-direction_night-changes", "one-direction_drag-me-down", "one-direction_18", "one-direction_fireproof", "one-direction_midnight-memories",
        "one-direction_perfect", "one-direction_if-i-could-fly", "one-direction_history", "one-direction_love-you-goodbye", "one-direction_infinity",
        "one-direction_end-of-the-day", "one-direction_i-want-to-write-you-a-song", "selena-gomez-the-scene_a-year-without-rain", "selena-gomez_who-says",
        "selena-gomez_love-you-like-a-love-song", "selena-gomez_come-get-it", "selena-gomez_slow-down", "selena-gomez_the-heart-wants-what-it-wants", "selena-gomez_same-old-love",
        "selena-gomez_good-for-you", "selena-gomez_hands-to-myself", "selena-gomez_me-the-rhythm", "selena-gomez_wolves", "selena-gomez_kill-em-with-kindness", "selena-gomez_bad-liar",
        "selena-gomez_fetish", "selena-gomez_only-you", "shawn-mendes_youth", "shawn-mendes_stitches", "shawn-mendes_life-of-the-party", "shawn-mendes_believe", "shawn-mendes_treat-you-better",
        "shawn-mendes_mercy", "shawn-mendes_theres-nothing-holdin-me-back", "shawn-mendes_in-my-blood", "shawn-mendes_lost-in-japan", "shawn-mendes_like-this", "shawn-mendes_understand",
        "shawn-mendes_dont-be-a-fool", "shawn-mendes_ruin", "shawn-mendes_three-empty-words", "shakira_waka-waka-this-time-for-africa", "shakira_dare", "shakira_cant-remember-to-forget-you", "shakira_empire",
        "shakira_whenever-wherever", "shakira_try-everything", "shakira_bicicleta", "shakira_me-enamore", "shakira_chantaje", "shakira_deja-vu", "taylor-swift_you-belong-with-me", "taylor-swift_22",
        "taylor-swift_all-too-well", "taylor-swift_back-to-december", "taylor-swift_bad-blood", "taylor-swift_begin-again", "taylor-swift_blank-space", "taylor-swift_call-it-what-you-want", "taylor-swift_enchanted",
        "taylor-swift_everything-has-changed", "taylor-swift_eyes-open", "taylor-swift_fearless", "taylor-swift_getaway-car", "taylor-swift_gorgeous", "taylor-swift_i-knew-you-were-trouble", "taylor-swift_last-christmas",
        "taylor-swift_look-what-you-made-me-do", "taylor-swift_love-story", "taylor-swift_mean", "taylor-swift_mine", "taylor-swift_new-years-day", "taylor-swift_ours", "taylor-swift_out-of-the-woods",
        "taylor-swift_ready-for-it", "taylor-swift_red", "taylor-swift_sad-beautiful-tragic", "taylor-swift_safe-sound", "taylor-swift_shake-it-off", "taylor-swift_sparks-fly", "taylor-swift_speak-now", "taylor-swift_state-of-grace",
        "taylor-swift_style", "taylor-swift_sweeter-than-fiction", "taylor-swift_teardrops-on-my-guitar", "taylor-swift_the-story-of-us", "taylor-swift_the-way-i-loved-you",
        "taylor-swift_we-are-never-ever-getting-back-together", "taylor-swift_white-horse", "taylor-swift_wildest-dreams", "zayn_i-dont-wanna-live-forever", "the-weeknd_earned-it", "the-weeknd_cant-feel-my-face",
        "the-weeknd_the-hills", "the-weeknd_tell-your-friends", "the-weeknd_in-the-night", "the-weeknd_starboy", "the-weeknd_i-feel-it-coming", "the-weeknd_party-monster", "the-weeknd_pray-for-me",
        "the-weeknd_call-out-my-name", "the-weeknd_sidewalks", "rihanna_unfaithful", "rihanna_california-king-bed", "rihanna_we-found-love", "rihanna_diamonds", "rihanna_stay", "rihanna_love-the-way-you-lie-part-2",
        "rihanna_only-girl", "rihanna_umbrella", "rihanna_you-da-one", "rihanna_whats-my-name", "rihanna_where-have-you-been", "rihanna_what-now", "rihanna_four-five-seconds", "rihanna_rude-boy", "rihanna_work",
        "rihanna_american-oxygen", "rihanna_close-to-you", "rihanna_kiss-it-better", "rihanna_nothing-is-promised", "rihanna_love-on-the-brain", "rihanna_sledgehammer", "zayn_i-wont-mind", "zayn_pillowtalk",
        "zayn_its-you", "zayn_dusk-till-dawn", "zayn_like-i-would", "zayn_i-dont-wanna-live-forever", "zayn_fool-for-you", "zayn_let-me", "zayn_entertainer", "zayn_still-got-time", "zedd_the-middle", "zedd_clarity",
        "zedd_get-low", "zedd_i-want-you-to-know", "zedd_one-strange-rock", "zedd_stay", "zedd_stay-the-night", "wolfgang-amadeus-mozart_twinkle-twinkle-little-star", "johann-pachelbel_pachelbels-canon",
        "ludwig-van-beethoven_fur-elise", "ludwig-van-beethoven_moonlight-sonata-3rd-movement", "ludwig-van-beethoven_moonlight-sonata", "ludwig-van-beethoven_ode-to-joy",
        "ludwig-van-beethoven_symphony-no-5", "wolfgang-amadeus-mozart_eine-kleine-nachtmusik", "wolfgang-amadeus-mozart_sonata-no16-k545-1st-movement", "wolfgang-amadeus-mozart_sonata-no16-k545-2nd-movement",
        "wolfgang-amadeus-mozart_turkish-march", "alan-silvestri_infinity-war", "alan-silvestri_porch", "alan-silvestri_the-avengers", "avengers_infinity-war-trailer", "avengers_infinity-war-trailer-2", "avengers_infinity-war",
        "avengers_the-marvel-bunch", "celine-dion_ashes", "celine-dion_my-heart-will-go-on", "celine-dion_my-heart-will-go-on-easy", "celine-dion_because-you-love-me", "celine-dion_how-does-a-moment-last-forever", "descendants-2_its-goin-down",
        "descendants-2_space-between", "descendants-2_you-and-me", "descendants-2_whats-my-name", "descendants-2_chillin-like-a-villain", "descendants-2_ways-to-be-wicked", "descendants-2_rather-be-with-you", "disneys-descendants_evil-like-me",
        "miguel_remember-me", "coco_la-llorona", "coco_un-poco-loco", "tokyo-ghoul_unravel", "tokyo-ghoul_glassy-sky", "tokyo-ghoul_asphyxia", "tokyo-ghoul_kisetsu-wa-tsugitsugi-shindeiku", "tokyo-ghoul_unravel---animenz-version",
        "tokyo-ghoul_half", "the-greatest-showman_never-enough", "the-greatest-showman_a-million-dreams", "the-greatest-showman_from-now-on", "the-greatest-showman_rewrite-the-stars", "the-greatest-showman_the-greatest-show",
        "the-greatest-showman_this-is-me", "the-greatest-showman_tightrope", "zombies_someday", "zombies_my-year", "zombies_someday---ballad", "zombies_fired-up", "zombies_our-year", "zombies_stand", "jason-derulo_colors",
        "knaan_wavin-flag", "shakira_dare", "shakira_waka-waka-this-time-for-africa" };

    //list song unlock default
    public static string[] listSongIdsDefaultUnlock = new string[] {
        listSongIds[0], listSongIds[1], listSongIds[2]
    };

    /// <summary>
    /// Falls back to the shared GameStatic song data when none is assigned in the scene, then wires
    /// two-way sync between the scroll rect and the optional slider.
    /// </summary>
    private void Start()
    {
        if (songData == null)
        {
            songData = GameStatic.ins.songData;
        }
        // In the editor with auto play on, this only logs a shuffled copy of the id table; it does
        // not change the list shown.
        if (Application.isEditor && GameConfig.AUTO_PLAY)
        {
            RandomListSong();
        }     

        scroller.GetScrollRect().onValueChanged.AddListener(OnScrollRect);
        if (verticalSlider != null)
        {
            verticalSlider.onValueChanged.AddListener(OnVerticalSlide);
        }

    }

    /// <summary>
    /// Debounces search: once the text has at least three characters and the timer passes one
    /// second with isSearched false, one search runs and the timer restarts.
    /// </summary>
    private void Update()
    {
        if (searchInputField.text.Length > 2)
        {
            lastTimeSearch += Time.deltaTime;
            if (lastTimeSearch > 1 && !isSearched)
            {
                searchSong();
                lastTimeSearch = 0;
                isSearched = true;
            }
        }
    }

    /// <summary>
    /// Records the scroll position before the object is deactivated, so that reloadData can jump
    /// back near it.
    /// </summary>
    private void OnDisable()
    {
        lastDataIndex = scroller.StartDataIndex;
    }

    /// <summary>
    /// Marks every song in songData with status 1 through GameStatic, then rebuilds the all-songs
    /// tab.
    /// </summary>
    public void unlockAllSong()
    {
        if (songData == null)
        {
            Debug.LogError("Song Data is null");
            return;
        }
        foreach (var item in songData.listSong)
        {
            GameStatic.ins.setSongStatus(item.id, 1);
        }
        // The list jumps to just before the first locked song.
        loadListSong(ALL_SONGS, true);

    }

    /// <summary>
    /// Empties the given SongData and refills it with one entry per id in listSongIds, in table
    /// order. The song name and singer come from a LevelData built from each id. The ref parameter
    /// is never reassigned; the object it points to is mutated.
    /// </summary>
    public static void UpdateNewSongData(ref SongData songData)
    {
        songData.ClearData();

        for (int i = 0; i < listSongIds.Length; i++)
        {

            LevelData levelData = new LevelData(listSongIds[i]);
            songData.AddSong(levelData.songName, levelData.singer, listSongIds[i]);
        }

    }

    /// <summary>
    /// Bound to the search field's change event. Clearing the box reloads at once, and loadListSong
    /// turns an empty search into the all-songs tab. Any other edit only re-arms the debounce in
    /// Update.
    /// </summary>
    public void searchSongValueChange()
    {
        if (searchInputField.text.Length == 0)
        {
            loadListSong(SEARCH_SONGS, false);
        }
        else
        {
            isSearched = false;
        }
    }

    /// <summary>
    /// Runs the search tab load with the current field text and no jump.
    /// </summary>
    public void searchSong()
    {
        loadListSong(SEARCH_SONGS, false);
    }

    /// <summary>
    /// Key used for the previous search. An empty value forces the next search to scan the whole
    /// song list.
    /// </summary>
    string lastSearchKey = string.Empty;
    /// <summary>
    /// Copy of the last search result, kept apart from listSongs. A later listSongs.Clear()
    /// therefore does not empty this cache.
    /// </summary>
    public List<Song> listSongsSearched = new List<Song>();
    /// <summary>
    /// Filters by case-insensitive substring on song name and/or singer, following the two toggles;
    /// &amp;&amp; binds tighter than ||, so each toggle guards its own test. When the new key
    /// contains the previous key (for example "hel" then "hell"), only the previous results are
    /// filtered, since a longer match can only be a subset. Otherwise, as with "hell" then "hel",
    /// the full list is scanned. The containment check itself is case-sensitive.
    /// </summary>
    List<Song> getListSongsByName(string keyName)
    {
        List<Song> result = new List<Song>();
        if (lastSearchKey.Equals(string.Empty) || keyName.IndexOf(lastSearchKey) == -1)
        {
            foreach (var item in songData.listSong)
            {
                if (toggleSearchSong.isOn && item.songName.ToLower().IndexOf(keyName.ToLower()) != -1 ||
                    toggleSearchSinger.isOn && item.singer.ToLower().IndexOf(keyName.ToLower()) != -1)
                {
                    result.Add(item);
                }
            }
        }
        else
        {
            foreach (var item in listSongsSearched)
            {
                if (toggleSearchSong.isOn && item.songName.ToLower().IndexOf(keyName.ToLower()) != -1 ||
                    toggleSearchSinger.isOn && item.singer.ToLower().IndexOf(keyName.ToLower()) != -1)
                {
                    result.Add(item);
                }
            }
        }
        // Stores a copy of the result as the base for the next narrowing search and remembers the
        // key.
        listSongsSearched.Clear();
        listSongsSearched.AddRange(result);
        lastSearchKey = keyName;
        return result;
    }
    /// <summary>
    /// Data index of the notice row. 9999 means no notice and matches no realistic data index, so
    /// no row gets the notice size or numbering shift.
    /// </summary>
    int noticeIndex = 9999;
    /// <summary>
    /// Changing what is matched invalidates the cached results, so the key is reset to force a full
    /// scan on the next search.
    /// </summary>
    public void onToggleSearchBySongName()
    {
        isSearched = false;
        lastSearchKey = string.Empty;
    }

    /// <summary>
    /// Same reset as for the song-name toggle, because cached results were filtered under the other
    /// toggle state.
    /// </summary>
    public void onToggleSearchBySinger()
    {
        isSearched = false;
        lastSearchKey = string.Empty;
    }

    /// <summary>
    /// Rebuilds listSongs for the given tab and reloads the scroller. An empty search is treated as
    /// the all-songs tab. Only the all-songs tab sets a jump target; other tabs jump to index 0
    /// when jumpToIndex is true.
    /// </summary>
    public void loadListSong(int listSongType, bool jumpToIndex)
    {
        if(listSongType == SEARCH_SONGS && searchInputField.text.Equals(string.Empty))
        {
            listSongType = ALL_SONGS;
        }
        currentTab = listSongType;
        if (songData == null)
        {
            songData = GameStatic.ins.songData;
        }
        // noticeIndex is reset before any branch, so only the all-songs tab can end up with a
        // notice row.
        listSongs.Clear();
        noticeIndex = 9999;
        int jumpIndex = 0;
        if (listSongType == ALL_SONGS)
        {
            // noticeAt stays -1 until the first notice is inserted, so at most one notice row is ever
            // added.
            int noticeAt = -1;
            for (int i = 0; i < songData.listSong.Count; i++)
            {
                Song song = songData.listSong[i];
                // The notice goes before the first song after index 0 that is still locked, has
                // under 2 stars, still needs ads (counted against
                // GameConfig.NUMBER_ADS_TO_UNLOCK_SONG) and follows a song with under 2 stars. At
                // that moment listSongs holds exactly i songs, so the notice lands at data index
                // i. Example: with i = 5, songs 0 to 4 sit at 0 to 4, the notice at 5 and song 5
                // at 6.
                if (noticeAt == -1 && i > 0)
                {
                    int starOfLock = GameStatic.getHighScoreStar(song.id);
                    int numberAdsLock = GameConfig.NUMBER_ADS_TO_UNLOCK_SONG - GameStatic.ins.getNumberAdsOfSong(song.id);
                    bool isUnlock = GameStatic.ins.isSongUnlock(song.id);                    
                    if (!isUnlock && starOfLock < 2 && numberAdsLock > 0 && GameStatic.getHighScoreStar(songData.listSong[i-1].id) < 2)
                    {
                        noticeAt = i;
                        noticeIndex = i;
                        listSongs.Add(new Song("text_notice", String.Empty, String.Empty));
                    }
                }
                listSongs.Add(song);
            }            
            //add extra songs
            foreach(string id in GameStatic.ins.getListSongsExtra())
            {
                JSONClass song = GameStatic.ins.getSongInfo(id);
                bool isUnlock = GameStatic.ins.isSongUnlock(id);
                Song songReal = new Song(id, song["song_name"], song["singer_name"], isUnlock);
                listSongs.Add(songReal);
            }
            // Jump target taken from GameStatic; loadListSong later scrolls to two rows before it,
            // clamped at 0.
            jumpIndex = GameStatic.ins.getFirstSongLock();
            searchComponent.SetActive(true);
            listSongText.gameObject.SetActive(false);
            listSongStatus.gameObject.SetActive(false);            
        }
        else if (listSongType == FAVOURITE_SONGS)
        {
            // Keeps songData order. The Contains check is reference equality, since Song does not
            // override Equals, so it skips the same object appearing twice in songData.
            foreach (var item in songData.listSong)
            {
                if (GameStatic.ins.isFavoriteSong(item.id) && !listSongs.Contains(item))
                {
                    listSongs.Add(item);
                }
            }
            searchComponent.SetActive(false);
            listSongText.gameObject.SetActive(true);
            listSongText.text = "All songs you love here";
            // Shows an empty-state message instead of an empty list.
            if (listSongs.Count == 0)
            {
                listSongStatus.text = "You don't have favourite song now!";
                listSongStatus.gameObject.SetActive(true);
            }
            else
            {
                listSongStatus.gameObject.SetActive(false);
            }
        }
        else if (listSongType == SEARCH_SONGS)
        {
            // The search branch leaves the search box, header and status widgets as the previous
            // tab left them.
            listSongs = getListSongsByName(searchInputField.text);
        }
        timeStartText.gameObject.SetActive(false);
        timeEndText.gameObject.SetActive(false);

        scroller.Delegate = this;
        scroller.ReloadData();
        scroller.SetPositionZ(220);
        if (jumpToIndex)
        {
            // Example: first locked song at 7 scrolls to data index 5 over one second with
            // ease-in-out; a target of 0 or 1 clamps to 0.
            scroller.JumpToDataIndex(Mathf.Max(jumpIndex - 2, 0), 0f, 0f, true, EnhancedScroller.TweenType.easeInOutQuad, 1f, null);
        }        
    }

    /// <summary>
    /// Fills the chart tab from a server payload. A null payload shows an error and leaves the list
    /// empty. Unlike loadListSong, it keeps the current scroll position.
    /// </summary>
    public void loadListSongChart(GSData data)
    {
        chartWeeklyData = data;
        currentTab = CHART_SONG;
        listSongs.Clear();
        // The chart has no notice row (see loadListSong).
        noticeIndex = 9999;
        if (chartWeeklyData != null)
        {
            List<GSData> list = chartWeeklyData.GetGSDataList("list_songs");
            long startTime = chartWeeklyData.GetLong("start_time").Value;
            long endTime = chartWeeklyData.GetLong("end_time").Value;
            // start_time and end_time are read as milliseconds after 1970-01-01 and shown as
            // day/month/year in the two date labels.
            DateTime start = new DateTime(1970, 1, 1).AddMilliseconds(startTime);
            DateTime end = new DateTime(1970, 1, 1).AddMilliseconds(endTime);
            foreach (GSData item in list)
            {
                string id = item.GetString("_id");
                string songName = item.GetString("song_name");
                string singerName = item.GetString("singer_name");
                // When the payload lacks a name or singer, both are taken from the local song with
                // that id. If no local song exists, the empty values are kept.
                if (songName.Equals(string.Empty) || singerName.Equals(string.Empty))
                {
                    Song song = GameStatic.ins.getSongByID(id);
                    if(song != null)
                    {
                        songName = song.songName;
                        singerName = song.singer;
                    }
                }
                bool isUnlock = GameStatic.ins.isSongUnlock(id);
                Song songReal = new Song(id, songName, singerName, isUnlock);
                listSongs.Add(songReal);                
            }            
            string format = "{0:dd/MM/yyyy}";
            timeStartText.text = "From: " + string.Format(format, start);
            timeEndText.text = "To: " + string.Format(format, end);

            listSongStatus.gameObject.SetActive(false);
        }
        else
        {
            listSongStatus.text = "Load list song chart fail, please try again later!";
            listSongStatus.gameObject.SetActive(true);
        }
        scroller.Delegate = this;
        scroller.SetPositionZ(220);
        listSongText.gameObject.SetActive(true);
        listSongText.text = "Chart Weekly";
        timeStartText.gameObject.SetActive(true);
        timeEndText.gameObject.SetActive(true);
        searchComponent.SetActive(false);
        scroller.ReloadDataWithoutChangeScrollPosition();
    }

    /// <summary>
    /// Rebuilds the current tab without a jump, then jumps at once to one past the index saved in
    /// OnDisable.
    /// </summary>
    public void reloadData()
    {
        loadListSong(currentTab, false);
        scroller.JumpToDataIndex(lastDataIndex + 1, 0f, 0f, true, EnhancedScroller.TweenType.immediate, 0f, null);
    }

    /// <summary>
    /// Refreshes the visible cells from the existing listSongs without rebuilding it or moving the
    /// scroll.
    /// </summary>
    public void reload()
    {
        scroller.ReloadDataWithoutChangeScrollPosition();
    }

    # region Enhanced Scroller Handlers

    /// <summary>
    /// This tells the scroller what the cell view will look like for that cell.
    /// </summary>
    /// <param name="scroller">The scroller that is requesting the cell view</param>
    /// <param name="dataIndex">The index of the data that the scroller is requesting</param>
    /// <param name="cellIndex">The index of the list.
    /// This will always be zero for non-recycling lists or for dynamic lists.
    /// Dynamic lists take the cell that you send so the cellIndex does not apply.
    /// This will only be greater than zero if you instantiate more than one and
    /// set it via the Cell View Prefabs array</param>
    /// <returns></returns>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // The notice row returns its own prefab and skips SetInfo, since it carries no song data.
        Song item = listSongs[dataIndex];
        if (item.id.Equals("text_notice"))
        {
            return scroller.GetCellView(textNoticeSongPrefab) as SongUI;
        }

        SongUI cellView = scroller.GetCellView(songPrefab) as SongUI;
        int highScoreStar = GameStatic.getHighScoreStar(item.id);
        // The ad cost is based on the total number of unlocked songs. Songs whose Song.unlock flag
        // is set show 0 remaining ads, and the others show that cost minus ads already watched.
        int numberAdsNeedUnlock = GameStatic.ins.getNumberAdsNeedToUnLock(GameStatic.ins.getTotalNumberSongUnlock());
        int numberAdsOfSong = item.unlock ? 0 : (numberAdsNeedUnlock - GameStatic.ins.getNumberAdsOfSong(item.id));        
        bool isFavorite = GameStatic.ins.isFavoriteSong(item.id);
        // Rows after the notice row show their data index as is, because the notice takes one
        // slot. Rows before it show the index plus one, so numbering starts at 1. Example: with
        // the notice at 5, data rows 0 to 4 show 1 to 5 and data row 6 shows 6. With noticeIndex 9999
        // every row shows dataIndex + 1.
        int indexPosition = dataIndex >= noticeIndex ? dataIndex : dataIndex + 1;
        bool isSongUnlock = GameStatic.ins.isSongUnlock(item.id);
        cellView.SetInfo(indexPosition.ToString(), item.songName, item.singer, highScoreStar, item.id, numberAdsOfSong, isFavorite, isSongUnlock, numberAdsNeedUnlock);
        // Chart rows get the "most_play" state on top of the info set above.
        if (currentTab == CHART_SONG)
        {
            cellView.setSongState("most_play");
        }
        return cellView;
    }

    /// <summary>
    /// This tells the scroller how many cells should be in the list
    /// </summary>
    /// <param name="scroller">The scroller that is requesting the data size</param>
    /// <returns>The number of cells</returns>
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        // Includes the notice row when present, so the data index counts it.
        return listSongs.Count;
    }

    /// <summary>
    /// This tells the scroller what the size of a given cell will be. Cells can be any size and do not
    /// have to be uniform.  For vertical scrollers the cell size will be the height.  For horizontal 
    /// scrollers the cell size will be the width.
    /// </summary>
    /// <param name="scroller">The scroller requesting the cell size</param>
    /// <param name="dataIndex">The index of the data that the scroller is requesting</param>
    /// <returns>The size of the cell</returns>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        
        // Only the notice row is 200 units tall and every other row is 250; with noticeIndex 9999,
        // all rows are 250.
        return noticeIndex == dataIndex ? 200 : 250;
    }

    /// <summary>
    /// Star count of the song before the given one, or 0 when GameStatic has no previous song.
    /// </summary>
    public int getStarOfLastSong(string songID)
    {
        Song song = GameStatic.ins.getPreviousSong(songID);
        if(song == null)
        {
            return 0;
        }
        return GameStatic.getHighScoreStar(song.id);
    }
    /// <summary>
    /// Star count of the song after the given one, or 0 when GameStatic has no next song.
    /// </summary>
    public int getStarOfNextSong(string songID)
    {
        Song song = GameStatic.ins.getNextSong(songID);
        if (song == null)
        {
            return 0;
        }
        return GameStatic.getHighScoreStar(song.id);
    }
    # endregion

    /// <summary>
    /// Shuffles a copy of the id table by repeatedly removing a random entry, with Random.Range's
    /// upper bound exclusive. It logs the ids as a quoted, comma-separated list and leaves
    /// listSongIds unchanged.
    /// </summary>
    public void RandomListSong()
    {
        List<string> randomList = new List<string>(listSongIds);
        List<string> result = new List<string>();
        string output = string.Empty;
        while (randomList.Count > 0)
        {
            int i = UnityEngine.Random.Range(0, randomList.Count);
            result.Add(randomList[i]);
            output = output + "\"" + randomList[i] + "\"" + ",";
            // A line break is added after each pick made while the remaining count ends in 9 (9,
            // 19, 29 and so on), giving lines of ten ids after the first break.
            if(randomList.Count % 10 == 9)
            {
                output += "\n";
            }
            randomList.RemoveAt(i);
        }
        Debug.Log(output);
    }

    /// <summary>
    /// Mirrors the scroll position onto the slider. The slider's own change event then calls
    /// OnVerticalSlide with the same value.
    /// </summary>
    public void OnScrollRect(Vector2 value)
    {
        if (scroller.GetScrollRect().vertical && verticalSlider != null)
            verticalSlider.value = scroller.GetScrollRect().verticalNormalizedPosition;
    }

    /// <summary>
    /// Drives the scroll rect from the slider, with 0 at the bottom and 1 at the top as in Unity's
    /// normalized position.
    /// </summary>
    public void OnVerticalSlide(float value)
    {
        scroller.GetScrollRect().verticalNormalizedPosition = value;
    }

}

/// <summary>
/// One list row's data, serializable so Unity can show and save it. The id "text_notice" marks the
/// notice placeholder row, and unlock defaults to false.
/// </summary>
[Serializable]
public class Song
{
    public string songName;
    public string singer;
    public string id;
    public bool unlock;

    public Song() { }

    public Song(string id, string songName, string singer, bool unlock = false)
    {
        this.id = id;
        this.songName = songName;
        this.singer = singer;
        this.unlock = unlock;
    }
}
