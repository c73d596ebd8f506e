/*
 * Holds the player's progress in a lazily created singleton. Counters, unlocks, audio and language
 * settings live in PlayerPrefs, while per-room records are stored as one JSON list in a file under
 * persistentDataPath. LoadData must run before the getters return saved values; until then the
 * fields hold C# defaults. Many setters change only memory and are written later by SaveData, but
 * torch, life and reel decreases, mute toggles and language changes are written at once. DeletData
 * removes the stored keys and the file but leaves the in-memory fields as they are.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class UserInfo{
	private string TAG="UserInfo.";
	private static UserInfo m_userInfo=null;

	/// <summary>
	/// Dis is a const, so this field initializer can use it; the resulting path ends in
	/// "RoomInfo.txt_Dis".
	/// </summary>
	private string filePath=Application.persistentDataPath+"/RoomInfo.txt"+Dis;

	/// <summary>
	/// Appended to every key below and to the room file name.
	/// </summary>
	public const string Dis="_Dis";
	private string Key_Hp="Key_Hp"+Dis;
	private string Key_HpMax="Key_HpMax"+Dis;

	private string Key_SavedRoomId="Key_SavedRoomId"+Dis;

	private string Key_Torch="Key_Torch"+Dis;
	private string Key_Life="Key_Life"+Dis;
	private string Key_Key="Key_Key"+Dis;
	private string Key_Map="Key_Map"+Dis;
	private string Key_DoubleJump="Key_DoubleJump"+Dis;
	private string Key_Teleport="Key_Teleport"+Dis;

	private string Key_Reel="Key_Reel"+Dis;
	private string Key_Crystal="Key_Crystal"+Dis;

	private string Key_RoomsInMap="Key_RoomsInMap"+Dis;

	private string Key_MuteAudio="Key_MuteAudio"+Dis;
	private string Key_MuteMusic="Key_MuteMusic"+Dis;

	private string Key_Language="Key_Language"+Dis;


	private int m_hp;
	private int m_hpMax;


	private int m_savedRoomId;


	private int m_torchNum;
	private int m_life;
	private int m_key;
	private int m_map;
	private int m_reel;
	private int m_crystal;
	private bool m_isDoubleJump;
	private bool m_isTeleport;

	private bool m_isMuteAudio;
	private bool m_isMuteMusic;

	private string m_language;

	private RoomsInMap m_roomsInMap;
	//当前房间
	public Room currentRoom=null;
	/// <summary>
	/// Stays null until a non-empty file is read or UpdateRoomInfo creates the list.
	/// </summary>
	private RoomInfoList m_roomInfo;

	public UserInfo(){}

	public static UserInfo getIns(){
		if (m_userInfo == null) {
			m_userInfo = new UserInfo ();
		}
		return m_userInfo;
	}


	//读取数据
	public void LoadData(){
		LoadUserInfo ();
		LoadRoomInfo ();
	}
	//保存数据
	public void SaveData(){
		SaveUserInfo ();
		SaveRoomInfo ();
	}

	//删除本地存储数据
	public void DeletData(){
		DeleteUserInfoKey ();
		DeleteRoomInfo ();
	}

	//加载数据
	private void LoadUserInfo(){
		m_hp=PlayerPrefs.GetInt(Key_Hp,3);
		m_hpMax=PlayerPrefs.GetInt (Key_HpMax,3);
		// The stored HP values have no effect: HP is capped at 3, the max is forced to 3, and HP
		// is then set to the max, so every load starts at 3 of 3.
		if (m_hp > 3) {
			m_hp = 3;
		}

		m_hpMax = 3;

		m_hp = m_hpMax;


		m_torchNum=PlayerPrefs.GetInt(Key_Torch,10);//火把
		m_savedRoomId = PlayerPrefs.GetInt (Key_SavedRoomId, 0);

		m_key=PlayerPrefs.GetInt(Key_Key,0);//钥匙

		m_life=PlayerPrefs.GetInt(Key_Life,2);//生命树果
		m_reel=PlayerPrefs.GetInt(Key_Reel,2);
		m_map=PlayerPrefs.GetInt(Key_Map,0);
		m_crystal=PlayerPrefs.GetInt(Key_Crystal,0);
		// Booleans are stored as ints, and any nonzero value reads as true.
		m_isDoubleJump=PlayerPrefs.GetInt(Key_DoubleJump,0)==0?false:true;
		m_isTeleport=PlayerPrefs.GetInt(Key_Teleport,0)==0?false:true;

		m_isMuteAudio=PlayerPrefs.GetInt(Key_MuteAudio,0)==0?false:true;
		m_isMuteMusic=PlayerPrefs.GetInt(Key_MuteMusic,0)==0?false:true;


		m_language=PlayerPrefs.GetString(Key_Language,string.Empty);
		// With no saved choice, YUtil gets the system language while m_language stays empty, and
		// SaveUserInfo later writes it back empty.
		if (m_language == string.Empty) {
			YUtil.SetLanguage (YUtil.GetSystemLanguage ());
		} else {
			YUtil.SetLanguage (m_language);
		}

		m_roomsInMap=null;
		string roomsInMapJson=PlayerPrefs.GetString(Key_RoomsInMap,string.Empty);
		// When the key is missing or empty, the lit rooms are seeded from Game.mapRooms.
		if (roomsInMapJson != string.Empty) {
			m_roomsInMap=JsonUtility.FromJson<RoomsInMap>(roomsInMapJson);
		}else{
			//默认地图中的点亮的房间
			RoomsInMapAdd(Game.mapRooms);
		}

	}

	//保存数据
	private void SaveUserInfo(){
		PlayerPrefs.SetInt(Key_Hp,m_hp);
		PlayerPrefs.SetInt (Key_HpMax, m_hpMax);
		PlayerPrefs.SetInt(Key_Torch,m_torchNum);
		PlayerPrefs.SetInt (Key_SavedRoomId, m_savedRoomId);
		PlayerPrefs.SetInt(Key_Key,m_key);
		PlayerPrefs.SetInt(Key_Life,m_life);
		PlayerPrefs.SetInt(Key_Map,m_map);
		PlayerPrefs.SetInt(Key_Reel,m_reel);
		PlayerPrefs.SetInt(Key_Crystal,m_crystal);
		PlayerPrefs.SetInt(Key_DoubleJump,m_isDoubleJump?1:0);
		PlayerPrefs.SetInt(Key_Teleport,m_isTeleport?1:0);
		PlayerPrefs.SetInt(Key_MuteAudio,m_isMuteAudio?1:0);
		PlayerPrefs.SetInt(Key_MuteMusic,m_isMuteMusic?1:0);

		PlayerPrefs.SetString(Key_Language,m_language);

		// A null list is saved as an empty string, which the next LoadUserInfo treats as absent
		// and reseeds with the defaults.
		string roomsInMapJson=m_roomsInMap==null?string.Empty:JsonUtility.ToJson(m_roomsInMap);
		PlayerPrefs.SetString(Key_RoomsInMap,roomsInMapJson);

		PlayerPrefs.Save ();
	}

	//删除本地存储数据
	private void DeleteUserInfoKey(){
		PlayerPrefs.DeleteKey (Key_Hp);
		PlayerPrefs.DeleteKey (Key_HpMax);
		PlayerPrefs.DeleteKey (Key_Torch);
		PlayerPrefs.DeleteKey (Key_SavedRoomId);
		PlayerPrefs.DeleteKey (Key_Key);
		PlayerPrefs.DeleteKey (Key_Life);
		PlayerPrefs.DeleteKey (Key_Map);
		PlayerPrefs.DeleteKey (Key_Reel);
		PlayerPrefs.DeleteKey (Key_Crystal);
		PlayerPrefs.DeleteKey (Key_DoubleJump);
		PlayerPrefs.DeleteKey (Key_Teleport);
		PlayerPrefs.DeleteKey (Key_MuteAudio);
		PlayerPrefs.DeleteKey (Key_MuteMusic);
		PlayerPrefs.DeleteKey (Key_Language);
		PlayerPrefs.DeleteKey (Key_RoomsInMap);
		// Also clears a StartRoom key that SaveUserInfo never writes.
		PlayerPrefs.DeleteKey (StartRoom.Key_StartRoomState);
		PlayerPrefs.Save ();
	}

	//生命值改变
	public void HPChange(int delta){
		// HP is clamped to the range 0 to m_hpMax; for example, HP 2 with a delta of +5 and a max
		// of 3 gives 3.
		m_hp+=delta;
		if (m_hp < 0) {
			m_hp = 0;
		}

		if (m_hp > m_hpMax) {
			m_hp = m_hpMax;
		}
	}
	public int GetHP(){
		return m_hp;
	}

	//生命最大值+1
	public void HPMaxAdd(){
		// The new max is not written until SaveData, and LoadUserInfo resets the max to 3 anyway.
		m_hpMax+=1;
	}
	public int GetHPMax(){
		return m_hpMax;
	}

	//火把
	public void TorchNumChange(int delta,bool isSave=false){
		m_torchNum+=delta;
		if (m_torchNum < 0) {
			m_torchNum = 0;
		}
		// Decreases are saved immediately, while increases are saved only when isSave is true. A
		// +1 without isSave stays in memory until SaveData, and a delta of 0 writes nothing. The
		// value is clamped at 0 before it is written.
		if ((delta > 0 && isSave) || delta < 0) {
			PlayerPrefs.SetInt (Key_Torch, m_torchNum);
			PlayerPrefs.Save ();
		}
	}
	public int GetTorchNum(){
		return m_torchNum;
	}


	//存档号
	public void ArchiveRoomIdChange(int roomId,bool isSaveNow=false){
		m_savedRoomId = roomId;
		// Without isSaveNow, the id is stored only by a later SaveData.
		if (isSaveNow) {
			PlayerPrefs.SetInt (Key_SavedRoomId, m_savedRoomId);
			PlayerPrefs.Save ();
		}
	}
	public int GetArchiveRoomId(){
		return m_savedRoomId;
	}

	//钥匙
	public void KeyNumChange(int delta){
		m_key+=delta;
		if (m_key < 0) {
			m_key = 0;
		}
	}
	public int GetKeyNum(){
		return m_key;
	}

	//生命树果
	public void LifeNumChange(int delta,bool isSave=false){
		// Follows the same clamping and save rule as TorchNumChange.
		m_life+=delta;
		if (m_life < 0) {
			m_life = 0;
		}
		if ((delta > 0 && isSave) || delta < 0) {
			PlayerPrefs.SetInt (Key_Life, m_life);
			PlayerPrefs.Save ();
		}
	}
	public int GetLifeNum(){
		return m_life;
	}
	//地图
	public void MapNumAdd(){
		m_map+=1;
	}
	public int GetMapNum(){
		return m_map;
	}
	//默熊耳
	public void ReelNumChange(int delta,bool isSave=false){
		m_reel+=delta;
		if (m_reel < 0) {
			m_reel = 0;
		}
		if ((delta > 0 && isSave) || delta < 0) {
			PlayerPrefs.SetInt (Key_Reel, m_reel);
			PlayerPrefs.Save ();
		}
	}
	public int GetReelNum(){
		return m_reel;
	}
	//能量球
	public void CrystalNumAdd(){
		m_crystal+=1;
	}
	public int GetCrystalNum(){
		return m_crystal;
	}
	//二段跳 解锁
	public void UnLockDoubleJump(){
		m_isDoubleJump = true;
	}
	public bool IsDoubleJump(){
		return m_isDoubleJump;
	}
	//传送 解锁
	public void UnLockTeleport(){
		m_isTeleport = true;
	}
	public bool IsTeleport(){
		return m_isTeleport;
	}

	#region audio


	//改变静音状态
	public void MuteAudioStateReverse(){
		// Mute toggles are saved immediately, unlike most setters.
		m_isMuteAudio = !m_isMuteAudio;
		PlayerPrefs.SetInt (Key_MuteAudio, m_isMuteAudio ? 1 : 0);
		PlayerPrefs.Save ();
	}
	public bool IsMuteAudio(){
		return m_isMuteAudio;
	}

	//改变静音状态
	public void MuteMusicStateReverse(){
		m_isMuteMusic = !m_isMuteMusic;
		PlayerPrefs.SetInt (Key_MuteMusic, m_isMuteMusic ? 1 : 0);
		PlayerPrefs.Save ();
	}
	public bool IsMuteMusic(){
		return m_isMuteMusic;
	}

	#endregion

	#region language
	public void SetLanguage(string language){
		// Only stores the choice; YUtil's active language is set from it on the next LoadUserInfo.
		m_language = language;
		PlayerPrefs.SetString (Key_Language, m_language);
		PlayerPrefs.Save ();
	}

	public string GetLanguage(){
		return m_language;
	}
	#endregion

	//地图中点亮的房间
	public void RoomsInMapAdd(List<int> rooms){
		// AddRange keeps duplicate room ids, and RoomsInMapContains still works with them.
		if (m_roomsInMap == null) {
			m_roomsInMap = new RoomsInMap();
			m_roomsInMap.mapRooms.AddRange(rooms);
		} else {
			m_roomsInMap.mapRooms.AddRange (rooms);
		}
		Debug.Log ("UserInfo.RoomsInMapAdd:"+JsonUtility.ToJson(m_roomsInMap));
	}

	public List<int> GetRoomsInMapList(){
		if (m_roomsInMap != null) {
			// Returns the stored list itself, so a caller's edits change the data that SaveData
			// writes. Returns null before any rooms are added.
			return m_roomsInMap.mapRooms;
		}
		return null;
	}
	public bool RoomsInMapContains(int roomId){
		if (m_roomsInMap != null) {
			return m_roomsInMap.mapRooms.Contains (roomId);
		}
		return false;
	}

	//读取房间数据
	private void LoadRoomInfo(){
		m_roomInfo = null;
		string json = string.Empty;
		StreamReader sr = null;
		// Opening a missing file throws; the exception is logged and m_roomInfo stays null.
		try {
			sr=File.OpenText(filePath);
		} catch (System.Exception ex) {
			Debug.Log (ex.ToString ());
			return;
		} 

		json=sr.ReadToEnd();
		sr.Close ();
		sr.Dispose ();   
		Debug.Log (TAG+"LoadRoomInfo filePath:"+filePath);
		Debug.Log (TAG+"LoadRoomInfo json:"+json);

		// An empty file also leaves m_roomInfo null.
		if (json != string.Empty) {
			m_roomInfo = JsonUtility.FromJson <RoomInfoList> (json);
		}

	}

	private void SaveRoomInfo(){
		if (m_roomInfo != null) {
			FileInfo fi = new FileInfo (filePath);
			// CreateText overwrites any existing file. When m_roomInfo is null, nothing is written
			// and an older file stays on disk.
			StreamWriter sw = fi.CreateText ();
			string json = JsonUtility.ToJson (m_roomInfo);
			sw.WriteLine (json);
			sw.Close ();
			sw.Dispose ();
			Debug.Log (TAG+"SaveRoomInfo filePath:"+filePath);
			Debug.Log (TAG+"SaveRoomInfo json:"+json);
		} else {
			Debug.Log (TAG+"SaveRoomInfo m_roomInfo is null!");
		}
	}
	private void DeleteRoomInfo(){
		if (File.Exists (filePath)) {
			File.Delete (filePath);
		}
	}
	//房间数据 
	public void UpdateRoomInfo(RoomInfo info){
		if (m_roomInfo == null) {
			m_roomInfo = new RoomInfoList ();
			m_roomInfo._infoList.Add (info);
		} else {
			bool isContain=false;
			// A record with the same roomId is replaced in place; otherwise the new one is
			// appended. Updating room 7 twice therefore leaves a single entry.
			for(int i=0;i<m_roomInfo._infoList.Count;i++){
				RoomInfo item=m_roomInfo._infoList [i];
				if (info.roomId == item.roomId) {
					m_roomInfo._infoList [i]=info;
					isContain = true;
					break;
				}
			}
			if (!isContain) {
				m_roomInfo._infoList.Add (info);
			}

		}

		Debug.Log (TAG+"UpdateRoomInfo info:"+JsonUtility.ToJson(info));
	}

	public RoomInfo GetRoomInfo(int roomId){
		RoomInfo _info = null;
		if (m_roomInfo != null) {
			// The loop has no break, so with duplicate ids the last match is returned.
			for (int i = 0; i < m_roomInfo._infoList.Count; i++) {
				RoomInfo item = m_roomInfo._infoList [i];
				if (item.roomId == roomId) {
					_info = item;
				}
			}
		}
		return _info;
	}

	//当前点亮名字的房间数
	public int GetLightedRoomNum(){
		int count = 0;
		if (m_roomInfo != null) {
			for (int i = 0; i < m_roomInfo._infoList.Count; i++) {
				// Counts only lit rooms with an id below 1000, then adds one. Lit rooms 5, 12 and
				// 1001 give 3, and with no room data the result is 1.
				if (m_roomInfo._infoList [i].torchLighted && m_roomInfo._infoList[i].roomId<1000) {
					count++;
				}
			}
		}
		return count+1;
	}

	public int GetCurrentRoomId(){
		// Returns -1 when no current room is set.
		if (currentRoom == null) {
			Debug.Log ("UserInfo GetCurrentRoomId currentRoom is null");
			return -1;
		}

		return currentRoom.m_info.roomId;
	}

}
