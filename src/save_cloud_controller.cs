/*
 * Loads and saves a cloud snapshot of PlayerPrefs through Play Games saved games. An auth success
 * from EventManager opens the "Default" save, and OnOpenResult then runs whatever continuation
 * OnMetadataOpen holds. After auth that continuation is ApplyMetadata, which reads the bytes,
 * deserializes them into CloudSaveSnapshot and copies the fields into PlayerPrefs. UpdateSave
 * commits a serialized snapshot, reopening first when needed. The acc_change pref switches apply
 * into replace mode: values missing from the cloud are deleted locally, not kept.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

public class save_cloud_controller : MonoBehaviour
{
	private const string SAVE_FILE_NAME = "Default";

	private ISavedGameClient _client;
	private List<ISavedGameMetadata> _cachedMetadata;
	/// <summary>
	/// Last successfully opened save; null until the first open succeeds. ApplyMetadata() and
	/// UpdateSave depend on it.
	/// </summary>
	private ISavedGameMetadata _currentMetadata;
	// Play time of the account before this run's clock started; a save adds the run's time to it.
	private TimeSpan _playedBefore;

	/// <summary>
	/// One-slot continuation: it is assigned with =, so setting it replaces any earlier action.
	/// </summary>
	public Action OnMetadataOpen;
	public Action OnLoadSnapshot;
		
	private void OnEnable()
	{
		EventManager.OnAuthResult += OnAuthEvent;
	}

	private void OnDisable()
	{
		EventManager.OnAuthResult -= OnAuthEvent;
	}

	private void OnAuthEvent(bool isSuccess)
	{
		Debug.Log ("GPG::STATE=" + isSuccess);

		// A failed auth leaves _client unset, so UpdateSave keeps refusing to save.
		if(!isSuccess)return;
		_client = PlayGamesPlatform.Instance.SavedGame;

		OnMetadataOpen = ApplyMetadata;
		OpenMetadata(SAVE_FILE_NAME);
	}

	private void OpenMetadata(string fileName)
	{
		// When cloud versions conflict, the one with the longest play time is kept.
		_client.OpenWithAutomaticConflictResolution(fileName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, OnOpenResult);
		
	}

	private void OnOpenResult(SavedGameRequestStatus status, ISavedGameMetadata metadata)
	{
		if (status != SavedGameRequestStatus.Success)
		{
			Debug.LogError("GPG::unable to open metadata");
			
			return;
		}
		
		Debug.Log ("GPG::opened metadata");
		
		_currentMetadata = metadata;
		if(OnMetadataOpen != null)
			OnMetadataOpen();
	
	}

	
	public void ApplyMetadata()
	{
		if(_currentMetadata != null)
		{
			ApplyMetadata(_currentMetadata);
		}
		
	}
	public void ApplyMetadata(ISavedGameMetadata metadata)
	{
			// Subtracts this run's clock so that a later save adding Time.unscaledTime gives cloud
			// time plus time since the read. For example, 10 h read at 120 s and saved at 300 s
			// records 10 h 3 min.
			_playedBefore = metadata.TotalTimePlayed - TimeSpan.FromSeconds(Time.unscaledTime);
			_client.ReadBinaryData(metadata,OnApplyResult);
	}

	public void OnApplyResult(SavedGameRequestStatus status, byte[] data)
	{
		if (status != SavedGameRequestStatus.Success)
		{
			Debug.LogError("GPG::apply save game error");
			return;
		}
		

		try
		{
			// From returns null on any bad data. The next field access then throws and execution
			// lands in the catch below.
			CloudSaveSnapshot snapshot = CloudSaveSnapshot.From(data);

			// An empty player name keeps the local choice, unless the account changed, in which
			// case it is deleted.
			if(!string.IsNullOrEmpty(snapshot.CurrentPlayer))
			{
				PlayerPrefs.SetString("cur_player",snapshot.CurrentPlayer);
			}else if(PlayerPrefs.HasKey("acc_change"))
			{
				PlayerPrefs.DeleteKey("cur_player");
			}

			SetValue(snapshot.BestScore, "best");
			SetValue(snapshot.ChestCur, "chest_cur");
			SetValue(snapshot.ChestKey, "chest_key");
			SetValue(snapshot.ChestScore, "chest_score");
			// The pref keys differ from the field names: CoinsHash goes to cur_hash and KeysHash
			// goes to scene_build.
			SetValue(snapshot.CoinsHash, "cur_hash");
			SetValue(snapshot.KeysHash, "scene_build");
			SetValue(snapshot.AdsState, "intsAD_enable");

			
			// Only characters listed in ALL_CHARS are updated, and those absent from the map keep
			// their local prefs. A null map throws into the catch.
			foreach (G._characters bike in G.GAME.ALL_CHARS)
			{
				CharacterState state = null;
				if(snapshot.CharactersMap.TryGetValue(bike.name, out state))
				{
					if (state.IsOpened)
					{
						PlayerPrefs.SetInt(bike.name, 1);
						
					}
					else if(PlayerPrefs.HasKey("acc_change"))
					{
						PlayerPrefs.DeleteKey(bike.name);
					}
					
					if (state.IsWinned)
					{
						PlayerPrefs.SetInt(bike.name + "_winned", 1);
					}
					else if(PlayerPrefs.HasKey("acc_change"))
					{
						PlayerPrefs.DeleteKey(bike.name + "_winned");
					}
				}
				
			}
								

			Debug.Log("Snapshot data:\n" + snapshot.ToString());
				
			if(OnLoadSnapshot != null)
				OnLoadSnapshot();
		}
		catch
		{
			Debug.Log("Can't create snapshot from data");

			// On unreadable data only an account switch wipes all prefs and still raises
			// OnLoadSnapshot; otherwise local prefs are left as they are.
			if(PlayerPrefs.HasKey("acc_change"))
			{
				PlayerPrefs.DeleteAll();
				

				Debug.Log("cleanup saves");

				if(OnLoadSnapshot != null)
					OnLoadSnapshot();
			}
			
		}
		



		// Cleared after every successful read, so replace mode applies to one load only. A failed
		// read returns early and keeps the flag.
		if(PlayerPrefs.HasKey("acc_change"))
		{
			PlayerPrefs.DeleteKey("acc_change");
		}
	}

	private void SetValue(SnapshotValue<int> container, string prefs)
	{
		// Writes only values marked as set; an unset or null value deletes the key only during an
		// account switch.
		if (container!=null&&container.IsValueSetup)
		{
			PlayerPrefs.SetInt(prefs, container.Value);
		}
		else if(PlayerPrefs.HasKey("acc_change"))
		{
			PlayerPrefs.DeleteKey(prefs);
		}
	}

	public void UpdateSave(CloudSaveSnapshot snapshot)
	{
		if(_client == null || !Social.localUser.authenticated)
		{
			Debug.Log("GPG::Save client is null or user not auth");
			return;
		}

		// When no save is open, it reopens and queues this same snapshot as the continuation, so
		// the save retries after a successful open. If the open fails, the save is dropped.
		if(_currentMetadata == null || !_currentMetadata.IsOpen)
		{
			OpenMetadata(SAVE_FILE_NAME);
			OnMetadataOpen = () => UpdateSave (snapshot);
			return;
		}
		
		SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
		builder = builder
			.WithUpdatedDescription("Saved game at " + DateTime.Now)
				.WithUpdatedPlayedTime(_playedBefore + TimeSpan.FromSeconds(Time.unscaledTime));
		SavedGameMetadataUpdate updatedMetadata = builder.Build();

		if (_currentMetadata != null) {
			_client.CommitUpdate(_currentMetadata, updatedMetadata, snapshot.ToBytes(), OnSaveResult);
		}


	}
	
	private void OnSaveResult(SavedGameRequestStatus status, ISavedGameMetadata metadata)
	{
	}

	[ContextMenu("Clear prefs")]
	private void DeleteKeys()
	{
		PlayerPrefs.DeleteAll();
	}

	[ContextMenu("snapshot test")]
	private void nullSnapshot()
	{
		// Both a null array and an empty array go through the catch path of OnApplyResult.
		OnApplyResult(SavedGameRequestStatus.Success, null);
		OnApplyResult(SavedGameRequestStatus.Success, new byte[0]);
	}
}

[Serializable]
public class CloudSaveSnapshot
{
	public SnapshotValue<int> CoinsHash;
	public SnapshotValue<int> KeysHash;
	public string CurrentPlayer;
	public SnapshotValue<int> BestScore;
	public SnapshotValue<int> ChestCur;
	public SnapshotValue<int> ChestKey;
	public SnapshotValue<int> ChestScore;
	public SnapshotValue<int> AdsState;
	public Dictionary<string, CharacterState> CharactersMap;

	public byte[] ToBytes()
	{
		try {
			BinaryFormatter bf = new BinaryFormatter();
			MemoryStream ms = new MemoryStream();
			bf.Serialize(ms, this);
			return ms.ToArray();
		} catch {
			// Any serialization failure yields an empty array rather than an exception.
			return new byte[0];
		}
	}
	
	public static CloudSaveSnapshot From(byte[] data)
	{
		try{
			BinaryFormatter bf = new BinaryFormatter();
			// The binder limits which types the data can restore.
			bf.Binder = new SnapshotBinder();
			MemoryStream ms = new MemoryStream(data);
			return bf.Deserialize(ms) as CloudSaveSnapshot;
		}catch{
			return null;
		}
	}

	public override string ToString()
	{
		StringBuilder builder = new StringBuilder();
		builder.AppendFormat("Coins hash:{0}\n", GetInfo(CoinsHash));
		builder.AppendFormat("Keys hash:{0}\n", GetInfo(KeysHash));
		builder.AppendFormat("BestScore:{0}\n", GetInfo(BestScore));
		builder.AppendFormat("ChestCur:{0}\n", GetInfo(ChestCur));
		builder.AppendFormat("ChestKey:{0}\n", GetInfo(ChestKey));
		builder.AppendFormat("ChestScore:{0}\n", GetInfo(ChestScore));
		builder.AppendFormat("AdsState:{0}\n", GetInfo(AdsState));
		builder.AppendFormat("CurrentPlayer:{0}\n", CurrentPlayer);
		foreach (KeyValuePair<string, CharacterState> pair in CharactersMap)
		{
			builder.AppendFormat("Character:{0}; isOpened:{1}; isWinned:{2}\n", pair.Key, pair.Value.IsOpened,
		                      pair.Value.IsWinned);
		}

		return builder.ToString();
	}

	private string GetInfo(SnapshotValue<int> val)
	{
		// Prints Value even when IsValueSetup is false, so an unset int shows as 0.
		return val != null ? val.Value.ToString() : "Not setted";
	}

	// Only the snapshot's own types may be restored from cloud data.
	private sealed class SnapshotBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			// Resolves the type named in the stream and rejects it unless IsAllowed accepts it.
			Type type = Type.GetType(typeName + ", " + assemblyName);
			if (type == null || !IsAllowed(type))
				throw new SerializationException("Type not allowed: " + typeName);
			return type;
		}

		/// <summary>
		/// Recursive check: arrays are judged by their element type, and generics need both a known
		/// definition and allowed arguments. For example, Dictionary&lt;string, CharacterState&gt;
		/// passes, while List&lt;string&gt; is rejected.
		/// </summary>
		private static bool IsAllowed(Type type)
		{
			if (type.IsArray)
				return IsAllowed(type.GetElementType());
			if (type.IsPrimitive || type == typeof(string) || type == typeof(CloudSaveSnapshot) || type == typeof(CharacterState))
				return true;
			if (!type.IsGenericType)
				return false;
			Type definition = type.GetGenericTypeDefinition();
			bool known = definition == typeof(SnapshotValue<>) || definition == typeof(Dictionary<,>) || definition == typeof(KeyValuePair<,>)
				|| (definition.Namespace == "System.Collections.Generic" && definition.Name.EndsWith("EqualityComparer`1"));
			if (!known)
				return false;
			foreach (Type argument in type.GetGenericArguments())
				if (!IsAllowed(argument))
					return false;
			return true;
		}
	}
}

[Serializable]
public class SnapshotValue<T>
{
	/// <summary>
	/// Separates a stored value from a default one; SetValue ignores Value when this is false.
	/// </summary>
	public bool IsValueSetup;
	public T Value;
}

[Serializable]
public class CharacterState
{
	public bool IsOpened;
	public bool IsWinned;
}
