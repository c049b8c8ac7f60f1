/*
 * Keeps one shared instance that exchanges JSON with a remote scores service over HTTP POST. Read
 * and Score each serialize an action object, sign it with an MD5 of that JSON plus a fixed suffix,
 * and pass both to the Call coroutine. Call posts each entry as a form field and parses the reply
 * into a dictionary. A successful read replaces data and raises readEvent, and a successful score
 * submission starts a fresh read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using MiniJSON;

public class Classification : MonoBehaviour {

	public delegate void CallAction(Dictionary<string, object> result);
	public delegate void ReadEvent(Dictionary<string, object> result);

	public static Classification self;

	public Dictionary<string, object> data;

	string guid;

	public string url = "http://scores-service.example/service.php";

	public event ReadEvent readEvent;

	void Awake() {
		// Set in Awake so that other components' Start methods, such as ClassificationController
		// subscribing to readEvent, can reach the instance through self.
		self = this;
	}

	// Use this for initialization
	void Start() {

		// The guid is created once per installation and stored in PlayerPrefs, so later runs send
		// the same identifier with score submissions.
		guid = PlayerPrefs.GetString("guid", string.Empty);
		if(guid == string.Empty) {
            guid = System.Guid.NewGuid().ToString();
			PlayerPrefs.SetString("guid", guid);
		}

		if(data == null) {
			Read();
		}
	}

	void OnApplicationPause(bool paused) {
        // Refreshes the table only when the app resumes, not when it is paused.
        if(!paused)
		{
			Read();
		}
	}

	public void Read() {

        string data = "";
		Dictionary<string, object> json;

		json = new Dictionary<string, object>();
		json.Add("action", "read");
		json.Add("time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        data = Json.Serialize(json);

		json = new Dictionary<string, object>();
		json.Add("data", data);
		// The hash is computed over the exact string placed in the data field, so both fields must
		// come from the same serialized text.
		json.Add("hash", Tools.Md5(data + "HASH_SALT_PLACEHOLDER"));
		StartCoroutine(Call(json, (result) => {
			// A failed request never reaches this callback, so data keeps its old value. A reply
			// that is not a JSON object sets data to null and no event is raised.
			this.data = result;
			if(readEvent != null && this.data != null) {
				readEvent(result);
			}
		}));
	}

	public void Score(string country_you, string country_rival, int goals) {

        string data = "";
		Dictionary<string, object> json;

		json = new Dictionary<string, object>();
		json.Add("action", "score");
		json.Add("guid", guid);
		json.Add("time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        json.Add("country_you", country_you);
        json.Add("country_rival", country_rival);
		json.Add("goals", goals);
        data = Json.Serialize(json);

		json = new Dictionary<string, object>();
		json.Add("data", data);
		json.Add("hash", Tools.Md5(data + "HASH_SALT_PLACEHOLDER"));
		// The reply is ignored. Read runs only after a successful submission, so listeners see the
		// updated table.
		StartCoroutine(Call(json, (result) => {
			Read();
		}));
	}

	public IEnumerator Call(Dictionary<string, object> args, CallAction action = null) {

        WWWForm post = new WWWForm();

		List<string> dataDebug = new List<string>();

        // построим POST запрос-объект
        foreach(KeyValuePair<string, object> arg in args) {
			// Every value is sent as its ToString text, so goals 3 is posted as "3".
			post.AddField(arg.Key, arg.Value.ToString());
            dataDebug.Add(arg.Key+"="+arg.Value.ToString());
        }

        // да, все это есть наш запрос на сервер, который должен обязательно завернуться в примитив WWW класса
        WWW service = new WWW(url, post);

        // Дожидаемся ответа сервера, нечего делать без него  :)
        yield return service;

        // On an error or an empty body the coroutine ends without invoking action.
        if (service.error == null && service.text != string.Empty) {

            Dictionary<string, object> result = Json.Deserialize(service.text) as Dictionary<string, object>;
            if (action != null) {
                action(result);
            }

        }
    }
}
