/*
 * Wraps PlayerPrefs so that both keys and values pass through Encryption before storage, and every
 * type is stored as a string. Numbers are written with ToString and read back with Parse after
 * Decrypt. DeleteAll and Save pass straight through to PlayerPrefs.
 */
using UnityEngine;

//------------------------------------------
//
//                PLAYERPREFS
//
//------------------------------------------
public sealed class SecuredPlayerPrefs {

	public static void DeleteAll() {
		PlayerPrefs.DeleteAll();
	}

	public static void Save() {
		PlayerPrefs.Save();
	}

	public static bool HasKey(string key) {
		// Keys are looked up in their encrypted form, since that is how the setters store them.
		return PlayerPrefs.HasKey( Encryption.Encrypt(key) );
	}

	public static void DeleteKey(string key) {
		PlayerPrefs.DeleteKey( Encryption.Encrypt(key) );
	}




	public static float GetFloat(string key) {
		// A missing key returns 0 without parsing. A present key is decrypted and parsed, which
		// throws if the text is not a number.
		if (!PlayerPrefs.HasKey(Encryption.Encrypt(key))) {
			return 0f;
		} else {
			return float.Parse( Encryption.Decrypt(PlayerPrefs.GetString(Encryption.Encrypt(key))) );
		}
	}
	public static float GetFloat(string key, float defaultValue) {
        if (!PlayerPrefs.HasKey(Encryption.Encrypt(key))) {
			return defaultValue;
		} else {
			// HasKey has just passed, so the stored string is read and this encrypted default is
			// not used in normal flow.
			return float.Parse( Encryption.Decrypt(PlayerPrefs.GetString(Encryption.Encrypt(key), Encryption.Encrypt(defaultValue.ToString()))) );
		}
	}

	public static void SetFloat(string key, float value) {
		PlayerPrefs.SetString(Encryption.Encrypt(key), Encryption.Encrypt(value.ToString()));
	}




	public static int GetInt(string key) {
		if (!PlayerPrefs.HasKey(Encryption.Encrypt(key))) {
			return 0;
		} else {
			return int.Parse( Encryption.Decrypt(PlayerPrefs.GetString(Encryption.Encrypt(key))) );
		}
	}
	public static int GetInt(string key, int defaultValue) {
		if (!PlayerPrefs.HasKey(Encryption.Encrypt(key))) {
			return defaultValue;
		} else {
			return int.Parse( Encryption.Decrypt(PlayerPrefs.GetString(Encryption.Encrypt(key), Encryption.Encrypt(defaultValue.ToString()))) );
		}
	}

	public static void SetInt(string key, int value) {
		PlayerPrefs.SetString(Encryption.Encrypt(key), Encryption.Encrypt(value.ToString()));
	}




	public static string GetString(string key) {
        return Encryption.Decrypt(PlayerPrefs.GetString(Encryption.Encrypt(key)));
	}
	/// <summary>
	/// Unlike the number getters, this has no HasKey check: a missing key yields the encrypted
	/// default, which is then passed through Decrypt.
	/// </summary>
	public static string GetString(string key, string defaultValue) {
		return Encryption.Decrypt(PlayerPrefs.GetString(Encryption.Encrypt(key), Encryption.Encrypt(defaultValue)));
	}

	public static void SetString(string key, string value) {
		PlayerPrefs.SetString(Encryption.Encrypt(key), Encryption.Encrypt(value));
	}

}
