/*
 * Keeps player progress and settings in PlayerPrefs. Every key and value passes through EncodePref
 * in SetPref and GetPref, and GetPref returns string.Empty for a missing key. Most getters store a
 * default the first time a key is missing and then read it back, so the first call and later calls
 * parse the same stored text. Results go back to the caller through a ServDelegate carrying a
 * DataResult; the local paths invoke it synchronously before returning. The coroutine variants
 * post a comma-joined "paramstr" field to Base.APIurl and invoke the delegate after the request
 * yields, and only SetScore starts one of them, when FB.IsLoggedIn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class DataController : MonoBehaviour {
  /// <summary>
  /// Callback through which every delegate-taking method hands back its DataResult, filling only
  /// the fields relevant to that call.
  /// </summary>
  public delegate void ServDelegate(DataResult servresp);
  /// <summary>
  /// Resets Base.scores to one zero per entry in rounds, so the list length matches the round count
  /// before anything reads it by index.
  /// </summary>
  void Start() {  
    Base.scores.Clear();
    for (int i=0; i<Base.gameController().rounds.Length; i++) {
      Base.scores.Add(0);
    }
  }
  void Update() {       
  }
  /// <summary>
  /// The key is encoded before lookup, so stored keys only match when read back through this
  /// method. A missing key yields string.Empty, which every caller treats as "never set".
  /// </summary>
  public string GetPref(string key) {
    string val = string.Empty;
    string enckey = EncodePref.Encode(key);
    if(PlayerPrefs.HasKey(enckey)){
      val = EncodePref.Decode(PlayerPrefs.GetString(enckey));
    }
    return val;
  }
  /// <summary>
  /// Saves to disk on every call, so each setter persists immediately rather than at application
  /// quit.
  /// </summary>
  public void SetPref(string key, string value) {
    string encvalue = EncodePref.Encode(value);
    string enckey = EncodePref.Encode(key);
    PlayerPrefs.SetString(enckey, encvalue);
    PlayerPrefs.Save();
  }
  /// <summary>
  /// Energy is stored as "count;timestamp" under key "energy". It adds count_plus, clamps the
  /// result to 0..5, stores it, reports "true" and then schedules a recharge notification sized to
  /// the missing amount.
  /// </summary>
  public void SetEnergyCount(int count_plus, ServDelegate sdelegate) {
    int count = 0;
    string date = string.Empty;
    string data = GetPref("energy");
    if (data == string.Empty) {
      // Seeds a full value of 5 with the current time, then re-reads it so the split below always
      // sees the stored format. DateTime.ToString follows the device's current culture format.
      SetPref("energy", "5" + ";" + System.DateTime.Now.ToString());
      data = GetPref("energy");
    }
    // Indexing energy[1] requires the stored text to contain a ';', which every write in this
    // method and GetEnergyCount keeps.
    string[] energy = data.Split(';');
    int.TryParse(energy[0], out count);
    date = energy[1];
    // && binds tighter than ||. The timestamp restarts when a full count of 5 starts being spent,
    // or when any amount is added below 5; spending from a partial count keeps the old time.
    if (count == 5 && count_plus < 0 || count < 5 && count_plus > 0) {
      date = System.DateTime.Now.ToString();
    }
    count += count_plus;
    // Clamp example: count 4 with count_plus +3 gives 7, stored as 5; count 0 with -1 gives -1,
    // stored as 0.
    count = count < 0 ? 0 : count;
    count = count > 5 ? 5 : count;
    SetPref("energy", count.ToString() + ";" + date);
    DataResult servdata = new DataResult();
    servdata.resp = "true";
    // The delegate runs before the notification is scheduled, so the caller sees the result even
    // if scheduling fails.
    sdelegate(servdata);
    // Each missing unit adds 15*60 = 900. For example, count 3 gives (5-3)*900 = 1800, while a
    // full count gives 0 and schedules nothing.
    int inc = (5 - count) * 15 * 60;
    if (inc > 0) {
      string title = string.Empty;
      string message = string.Empty;
      // Language state 1 selects English text and 2 selects Russian. Any other state leaves title
      // and message empty but still schedules the notification under id 100.
      if (Base.dataController().GetLanguageState()==1) {
        title = Base.nameGame_en;
        message = "Your lives are now recharged. Enjoy!";
      }
      if (Base.dataController().GetLanguageState()==2) {
        title = Base.nameGame_ru;
        message = "Жизни возобновлены. Заходи играть!";
      }
      AndroidLocalNotification.SendNotification(100, (long)inc, title, message, new Color32(0xff, 0x44, 0x44, 0xff), true, false, true, string.Empty, AndroidLocalNotification.NotificationExecuteMode.Inexact);
    }
  }
  /// <summary>
  /// Reads the same "count;timestamp" record without changing it, caches both parts in
  /// Base.count_energy and Base.date_energy, and returns them. No time-based refill is computed
  /// here.
  /// </summary>
  public void GetEnergyCount(ServDelegate sdelegate) {
    int count = 0;
    string date = string.Empty;
    string data = GetPref("energy");
    if (data == string.Empty) {
      SetPref("energy", "5" + ";" + System.DateTime.Now.ToString());
      data = GetPref("energy");
    }
    string[] energy = data.Split(';');
    int.TryParse(energy[0], out count);
    date = energy[1];
    Base.count_energy = count;
    Base.date_energy = date;
    DataResult servdata = new DataResult();
    servdata.energy_count = Base.count_energy;
    servdata.energy_date = Base.date_energy;
    sdelegate(servdata);
  }    
  /// <summary>
  /// Adds count_plus to the integer under key "vv" (default 5) with no clamping, so the total can
  /// go negative. The result carries the delta, not the new total.
  /// </summary>
  public void SetCoinsCount(int count_plus, ServDelegate sdelegate) {
    int count = 0;
    string data = GetPref("vv");
    if (data == string.Empty) {
      SetPref("vv", "5");
      data = GetPref("vv");
    }
    int.TryParse(data, out count);
    count += count_plus;
    SetPref("vv", count.ToString());
    DataResult servdata = new DataResult();
    servdata.coins_count_plus = count_plus;
    servdata.resp = "true";
    sdelegate(servdata);
  }
  /// <summary>
  /// Posts the change to the server and returns the raw response text in resp. Both status branches
  /// are empty, so the delegate runs whatever the outcome.
  /// </summary>
  IEnumerator SetCoinsCountServ(int count, ServDelegate sdelegate) {
    WWWForm form= new WWWForm();
    // Fields are joined in a fixed order: the literal 11, the game id, the user id, then count.
    // The position of each field matters to the receiver.
    string par = 11 + "," + Base.GetIdGameSocBackend() + "," + Base.GetUserSocID() + "," + count;
    form.AddField("paramstr", par);
    WWW connect = new WWW(Base.APIurl, form);
    yield return connect;
    if (connect.isDone) {
    }
    else if (connect.error != null) {
    }
    DataResult servdata = new DataResult();
    servdata.coins_count_plus = count;
    servdata.resp = connect.text;
    sdelegate(servdata);
  }
  /// <summary>
  /// Returns the stored "vv" total, seeding 5 on first read; unparseable text yields 0 through
  /// TryParse.
  /// </summary>
  public void GetCoinsCount(ServDelegate sdelegate) {
    int count = 0;
    string data = GetPref("vv");
    if (data == string.Empty) {
      SetPref("vv", "5");
      data = GetPref("vv");
    }
    int.TryParse(data, out count);
    DataResult servdata = new DataResult();
    servdata.coins_count = count;
    sdelegate(servdata);
  }
  /// <summary>
  /// Takes the first comma-separated field of the deserialized response as the coin total. Any
  /// exception in deserializing or parsing yields 0.
  /// </summary>
  IEnumerator GetCoinsCountServ(ServDelegate sdelegate) {
    WWWForm form= new WWWForm();
    string par = 10 + "," + Base.GetIdGameSocBackend() + "," + Base.GetUserSocID();
    form.AddField("paramstr", par);
    WWW connect = new WWW(Base.APIurl, form);
    yield return connect;
    if (connect.isDone){
    }
    else if (connect.error != null){
    }
    DataResult servdata = new DataResult();
    try {
      string resp = Base.respDeserialize(connect);
      string[] coins = resp.Split(',');
      servdata.coins_count = int.Parse(coins[0]);
    }
    catch {
      servdata.coins_count = 0;
    }
    sdelegate(servdata);      
  }
  /// <summary>
  /// The local best score is updated first, so it is kept even when the server call is skipped or
  /// fails. When logged out, "true" is reported immediately.
  /// </summary>
  public void SetScore(int levelnum, int scorenew, ServDelegate sdelegate) {
    SetScorePref(levelnum, scorenew);
    if (FB.IsLoggedIn) {
      StartCoroutine(SetScoreServ(levelnum, scorenew, sdelegate));
    }
    else {
      DataResult servdata = new DataResult();
      servdata.resp = "true";
      sdelegate(servdata);
    }
  }
  /// <summary>
  /// The response text is returned as-is in resp without checking for errors.
  /// </summary>
  IEnumerator SetScoreServ(int levelnum, int scorenew, ServDelegate sdelegate) {
    WWWForm form= new WWWForm();
    string par = 2 + "," + Base.GetIdGameSocBackend().ToString() + "," + Base.GetUserSocID() + "," + levelnum + "," + scorenew;
    form.AddField("paramstr", par);
    WWW connect = new WWW(Base.APIurl, form);
    yield return connect;
    if (connect.isDone){
    }
    else if (connect.error != null){
    }
    DataResult servdata = new DataResult();
    servdata.resp = connect.text;
    sdelegate(servdata);
  }  
  /// <summary>
  /// Keeps only the best score per level under "level"+levelnum. A missing record parses as 0, so
  /// the first positive score is stored. Example: stored 120 with new 90 leaves 120; new 150
  /// overwrites it.
  /// </summary>
  public void SetScorePref(int levelnum, int scorenew) {
    int score = 0;
    string data = GetPref("level" + levelnum);
    int.TryParse(data, out score);
    if (scorenew > score) {
      SetPref("level" + levelnum, scorenew.ToString());
    }
  }
  /// <summary>
  /// Answers from local storage only, never from the server.
  /// </summary>
  public void GetScore(int levelnum, ServDelegate sdelegate) {
    DataResult servdata = new DataResult();
    servdata.score = GetScorePref(levelnum);
    sdelegate(servdata);   
  }
  /// <summary>
  /// Reads the first comma field of the response as the score, falling back to 0 on any failure.
  /// </summary>
  IEnumerator GetScoreServ(int levelnum, ServDelegate sdelegate) {
    WWWForm form= new WWWForm();
    string par = 3 + "," + Base.GetIdGameSocBackend().ToString() + "," + Base.GetUserSocID() + "," + levelnum;
    form.AddField("paramstr", par);
    WWW connect = new WWW(Base.APIurl, form);
    yield return connect;
    if (connect.isDone){
    }
    else if (connect.error != null){
    }
    DataResult servdata = new DataResult();
    try {
      string resp = Base.respDeserialize(connect);
      string[] scores = resp.Split(',');
      servdata.score = int.Parse(scores[0]);
    }
    catch {
      servdata.score = 0;
    }
    sdelegate(servdata);      
  }
  /// <summary>
  /// Levels are numbered from 1 to rounds.Length inclusive, so list index i-1 holds level i.
  /// </summary>
  public void GetScores(ServDelegate sdelegate) {
    DataResult servdata = new DataResult();
    for (int i=1; i<=Base.gameController().rounds.Length; i++) {
      servdata.scores.Add(GetScorePref(i));
    }
    sdelegate(servdata);
  }
  /// <summary>
  /// Parses each comma field in order. Because the catch is empty, a bad field ends the loop and
  /// keeps only the scores parsed before it, and the partial list is still delivered.
  /// </summary>
  IEnumerator GetScoresServ(ServDelegate sdelegate) {
    WWWForm form= new WWWForm();
    string par = 25 + "," + Base.GetIdGameSocBackend().ToString() + "," + Base.GetUserSocID();
    form.AddField("paramstr", par);
    WWW connect = new WWW(Base.APIurl, form);
    yield return connect;
    if (connect.isDone){
    }
    else if (connect.error != null){
    }
    DataResult servdata = new DataResult();
    try {
      string resp = Base.respDeserialize(connect);
      string[] scores = resp.Split(',');
      int n = scores.Length;
      for (int i=0; i<n; i++) {
        servdata.scores.Add(int.Parse(scores[i]));
      }      
    }
    catch {
    }
    sdelegate(servdata);      
  }
  /// <summary>
  /// Returns 0 for a level with no record or an unparseable one.
  /// </summary>
  public int GetScorePref(int levelnum) {
    int score = 0;
    string data = GetPref("level" + levelnum);
    int.TryParse(data, out score);
    return score;
  }
  /// <summary>
  /// Music defaults to 1 on first read and stays stored after that.
  /// </summary>
  public int GetMusicState() {
    int state = 0;
    string data = GetPref("music");
    if (data == string.Empty) {
      SetPref("music", "1");
      data = GetPref("music");
    }
    int.TryParse(data, out state);
    return state;
  }
  /// <summary>
  /// Sound defaults to 1 on first read, in the same way as music.
  /// </summary>
  public int GetSoundState() {
    int state = 0;
    string data = GetPref("sound");
    if (data == string.Empty) {
      SetPref("sound", "1");
      data = GetPref("sound");
    }
    int.TryParse(data, out state);
    return state;
  }
  public void SetMusicState(int state) {
    SetPref("music", state.ToString());
  }
  public void SetSoundState(int state) {
    SetPref("sound", state.ToString());
  }
  /// <summary>
  /// On first call it picks 2 for the Vkontakte, OK and MailRU networks, or for a Russian,
  /// Ukrainian or Belarusian system language, and 1 otherwise. The choice is stored, so a later
  /// change to the system language does not affect it.
  /// </summary>
  public int GetLanguageState() {
    int state = 0;
    string data = GetPref("language");
    if (data == string.Empty) {
      if (Base.SocialNet == SocNet.Vkontakte || Base.SocialNet == SocNet.OK || Base.SocialNet == SocNet.MailRU) {
        state = 2;
      }
      else {
        if (Application.systemLanguage == SystemLanguage.Russian || Application.systemLanguage == SystemLanguage.Ukrainian || Application.systemLanguage == SystemLanguage.Belarusian) {
          state = 2;
        }
        else {
          state = 1;
        }
      }
      SetPref("language", state.ToString());
      data = GetPref("language");
    }
    int.TryParse(data, out state);
    return state;
  }
  public void SetLanguageState(int state) {
    SetPref("language", state.ToString());
  }
  /// <summary>
  /// Defaults to 0 when no social network state has been stored.
  /// </summary>
  public int GetSocNetState() {
    int state = 0;
    string data = GetPref("socnet");
    if (data == string.Empty) {
      SetPref("socnet", "0");
      data = GetPref("socnet");
    }
    int.TryParse(data, out state);
    return state;
  }
  public void SetSocNetState(int state) {
    SetPref("socnet", state.ToString());
  }
  /// <summary>
  /// Booster records use the same "count;timestamp" form as energy, seeded as 1. The count changes
  /// with no clamp, and the timestamp is always reset to now, unlike energy.
  /// </summary>
  public void SetBoosterCount(int num_booster, int count, ServDelegate sdelegate) {
    int counter = 0;
    string date = string.Empty;
    string param = GetPref("booster" + num_booster.ToString());
    if (param == string.Empty) {
      SetPref("booster" + num_booster.ToString(), "1" + ";" + System.DateTime.Now.ToString());
      param = GetPref("booster" + num_booster.ToString());
    }
    string[] booster = param.Split(';');
    int.TryParse(booster[0], out counter);
    counter += count;
    date = System.DateTime.Now.ToString();
    SetPref("booster" + num_booster.ToString(), counter.ToString() + ";" + date);
    DataResult servdata = new DataResult();
    servdata.resp = "true";
    sdelegate(servdata);
  }
  /// <summary>
  /// Sends the literal 17 followed by the game id, user id, booster number, count and the current
  /// local time text; the raw response is returned.
  /// </summary>
  IEnumerator SetBoosterCountServ(int num_booster, int count, ServDelegate sdelegate) {
    WWWForm form= new WWWForm();
    string par = 17 + "," + Base.GetIdGameSocBackend() + "," + Base.GetUserSocID() + "," + num_booster + "," + count + "," + System.DateTime.Now.ToString();
    form.AddField("paramstr", par);
    WWW connect = new WWW(Base.APIurl, form);
    yield return connect;
    if (connect.isDone){
    }
    else if (connect.error != null){
    }
    DataResult servdata = new DataResult();
    servdata.resp = connect.text;
    sdelegate(servdata);
  }
  /// <summary>
  /// Writes into Base.booster_count, Base.booster_date and the DataResult arrays at num_booster, so
  /// num_booster must be a valid index for all of them.
  /// </summary>
  public void GetBoosterCount(int num_booster, ServDelegate sdelegate) {
    int count = 0; 
    string date = string.Empty;
    string data = GetPref("booster" + num_booster.ToString());
    if (data == string.Empty) {
      SetPref("booster" + num_booster.ToString(), "1" + ";" + System.DateTime.Now.ToString());
      data = GetPref("booster" + num_booster.ToString());
    }
    string[] booster = data.Split(';');
    int.TryParse(booster[0], out count);
    date = booster[1];
    Base.booster_count[num_booster] = count;
    Base.booster_date[num_booster] = date;
    DataResult servdata = new DataResult();  
    servdata.booster_count[num_booster] = count;
    servdata.booster_date[num_booster] = date;
    sdelegate(servdata);
  }
  /// <summary>
  /// On any parse failure the cache is set to 0 and a fixed past date string. The DataResult is
  /// then filled from the cache, so it always mirrors Base.
  /// </summary>
  IEnumerator GetBoosterCountServ(int num_booster, ServDelegate sdelegate) {
    WWWForm form= new WWWForm();
    string par = 16 + "," + Base.GetIdGameSocBackend() + "," + Base.GetUserSocID() + "," + num_booster + "," + System.DateTime.Now.ToString();
    form.AddField("paramstr", par);
    WWW connect = new WWW(Base.APIurl, form);
    yield return connect;
    if (connect.isDone) {
    }
    else if (connect.error != null) {
    }
    try {
      string resp = Base.respDeserialize(connect);
      string[] booster = resp.Split(',');
      Base.booster_count[num_booster] = int.Parse(booster[0]);
      Base.booster_date[num_booster] = booster[1];
    }
    catch {
      Base.booster_count[num_booster] = 0;
      Base.booster_date[num_booster] = "1/1/2001 12:50:00 AM";
    }
    DataResult servdata = new DataResult();  
    servdata.booster_count[num_booster] = Base.booster_count[num_booster];
    servdata.booster_date[num_booster] = Base.booster_date[num_booster];
    sdelegate(servdata);
  }
  /// <summary>
  /// Stores the five values as JSON under "location"+num. A negative num appends to the first free
  /// slot found by GetNumLastLocation.
  /// </summary>
  public void SetLocation(int num, string active, string date, string key1, string key2, string key3, ServDelegate sdelegate) {
    LocationData locdata = new LocationData();
    locdata.active = active;
    locdata.dateopen = date;
    locdata.key1 = key1;
    locdata.key2 = key2;
    locdata.key3 = key3;
    if (num<0) {
      num = GetNumLastLocation();
    }
    SetPref("location" + num.ToString(), JsonUtility.ToJson(locdata));
    DataResult servdata = new DataResult();
    sdelegate(servdata);
  }
  /// <summary>
  /// The user id comes from the current Facebook access token rather than Base.GetUserSocID. The
  /// response is not read.
  /// </summary>
  IEnumerator SetLocationServ(int num, string active, string date, string key1, string key2, string key3, ServDelegate sdelegate) {
    WWWForm form= new WWWForm();
    string par = 21 + "," + Base.GetIdGameSocBackend() + ","+ AccessToken.CurrentAccessToken.UserId.ToString() + "," + num + "," + active + "," +  date + "," + key1 + "," + key2 + "," + key3;
    form.AddField("paramstr", par);
    WWW connect = new WWW(Base.APIurl, form);
    yield return connect;
    if (connect.isDone) {
    }
    else if (connect.error != null) {
    }
    try {
    }
    catch {
    }
    DataResult servdata = new DataResult();
    sdelegate(servdata);
  }
  /// <summary>
  /// With no record, it reports an inactive location, a far-future open date and "0" keys. A
  /// negative num resolves to the first free slot, which has no record by definition, so it always
  /// returns these defaults.
  /// </summary>
  public void GetLocation(int num, ServDelegate sdelegate) {
    if (num<0) {
      num = GetNumLastLocation();
    }
    string active = "false"; 
    string dateopen = "1/1/2099 1:00:00 PM"; 
    string key1 = "0";
    string key2 = "0";
    string key3 = "0";
    string param = GetPref("location" + num.ToString());
    if (param != string.Empty) {
      LocationData locdata = JsonUtility.FromJson<LocationData>(GetPref("location" + num.ToString()));
      active = locdata.active;
      dateopen = locdata.dateopen;
      key1 = locdata.key1;
      key2 = locdata.key2;
      key3 = locdata.key3;
    }
    DataResult servdata = new DataResult();  
    servdata.location_active = active;
    servdata.location_date = dateopen;
    servdata.location_key1 = key1;
    servdata.location_key2 = key2;
    servdata.location_key3 = key3;
    sdelegate(servdata);    
  }
  /// <summary>
  /// Probes "location1", "location2" and so on, and returns the first number with no record.
  /// Example: records 1 and 2 exist, so it returns 3. A gap stops the scan early, so later records
  /// are not counted.
  /// </summary>
  int GetNumLastLocation() {
    int result = 1;
    string param = string.Empty;
    while (true) {
      param = GetPref("location" + result.ToString());
      if (param == string.Empty) {
        break; 
      }
      result += 1;
    }
    return result;
  }
  /// <summary>
  /// Expects five comma fields in the order active, date, key1, key2, key3. An empty response, too
  /// few fields or any exception produces the same defaults as GetLocation.
  /// </summary>
  IEnumerator GetLocationServ(int num, ServDelegate sdelegate) {
    WWWForm form= new WWWForm();
    string par = 22 + "," + Base.GetIdGameSocBackend() + ","+ AccessToken.CurrentAccessToken.UserId.ToString() + "," + num;
    form.AddField("paramstr", par);
    WWW connect = new WWW(Base.APIurl, form);
    yield return connect;
    if (connect.isDone) {
    }
    else if (connect.error != null) {
    }
    DataResult servdata = new DataResult();  
    try {
      string resp = Base.respDeserialize(connect);
      if (resp == string.Empty || resp == null) {
        servdata.location_active = "false";
        servdata.location_date = "1/1/2099 1:00:00 PM";
        servdata.location_key1 = "0";
        servdata.location_key2 = "0";
        servdata.location_key3 = "0";
      }
      else {
        string[] locstr = resp.Split(',');
        servdata.location_active = locstr[0];
        servdata.location_date = locstr[1];
        servdata.location_key1 = locstr[2];
        servdata.location_key2 = locstr[3];
        servdata.location_key3 = locstr[4];
      }
    }
    catch {
      servdata.location_active = "false";
      servdata.location_date = "1/1/2099 1:00:00 PM";
      servdata.location_key1 = "0";
      servdata.location_key2 = "0";
      servdata.location_key3 = "0";
    }
    sdelegate(servdata);
  }
  /// <summary>
  /// The first call stamps the current time, so the stored offer date begins at first access rather
  /// than at install.
  /// </summary>
  public string GetDataOffer() {
    string data = GetPref("offer_date");
    if (data == string.Empty) {
      SetPref("offer_date", System.DateTime.Now.ToString());
      data = GetPref("offer_date");
    }
    return data;
  }
  public void SetDataOffer() {
    SetPref("offer_date", System.DateTime.Now.ToString());
  }
  /// <summary>
  /// Defaults to -1 when nothing is stored.
  /// </summary>
  public int GetNumOffer() {
    int numoffer = -1;
    string data = GetPref("offer_num");
    if (data == string.Empty) {
      SetPref("offer_num", "-1");
      data = GetPref("offer_num");
    }
    int.TryParse(data, out numoffer);
    return numoffer;
  }
  public void SetNumOffer(int numoffer) {
    SetPref("offer_num", numoffer.ToString());
  }
  /// <summary>
  /// Stored as the text "true" or "false"; any other stored text reads as false.
  /// </summary>
  public bool GetStateOffer() {
    bool state = false;
    string data = GetPref("offer_state");
    if (data == string.Empty) {
      SetPref("offer_state", "false");
      data = GetPref("offer_state");
    }
    if (data == "false") {
      state = false;
    }
    if (data == "true") {
      state = true;
    }
    return state;
  }
  public void SetStateOffer(bool state) {
    string data = string.Empty;
    if (state == true) {
      data = "true";
    }
    if (state == false) {
      data = "false";
    }
    SetPref("offer_state", data);
  }
  /// <summary>
  /// Like the offer date, the first read stamps the current time.
  /// </summary>
  public string GetDataVideCoins() {
    string data = GetPref("videocoins_date");
    if (data == string.Empty) {
      SetPref("videocoins_date", System.DateTime.Now.ToString());
      data = GetPref("videocoins_date");
    }
    return data;
  }
  public void SetDataVideoCoins() {
    SetPref("videocoins_date", System.DateTime.Now.ToString());
  }  
  /// <summary>
  /// Defaults to 0 on first read.
  /// </summary>
  public int GetCountVideoCoins() {
    int count = 0;
    string data = GetPref("videocoins_count");
    if (data == string.Empty) {
      SetPref("videocoins_count", "0");
      data = GetPref("videocoins_count");
    }
    int.TryParse(data, out count);
    return count;
  }
  /// <summary>
  /// Passing -4 resets the stored count to 0; any other value is added to it. Example: stored 2
  /// with count 1 becomes 3.
  /// </summary>
  public void SetCountVideoCoins(int count) {
    if (count==-4) {
      SetPref("videocoins_count", "0");
    }
    else {
      int num_count = GetCountVideoCoins();
      num_count += count;
      SetPref("videocoins_count", num_count.ToString());      
    }
  }  
  /// <summary>
  /// Records the first time this is read and returns that same value afterwards, since it is never
  /// rewritten here.
  /// </summary>
  public string GetDataStartPlay() {
    string data = GetPref("start_date");
    if (data == string.Empty) {
      SetPref("start_date", System.DateTime.Now.ToString());
      data = GetPref("start_date");
    }
    return data;
  }

}
