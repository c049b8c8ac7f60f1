/*
 * Builds a fixed pool of table rows from a prefab and fills them each time Classification raises
 * readEvent. Start creates the rows, subscribes SetData, disables scrolling and hides the panel
 * until data arrives. SetData reveals the panel on first use and writes entries in the reply's
 * enumeration order, skipping malformed ones. Show toggles the panel between collapsed and
 * expanded positions and updates the button, scroll, analytics and Android back handling.
 * Classification.self and GameController.self must exist before Start runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClassificationController: MonoBehaviour
{

	/// <summary>
	/// Each setter stores its value and immediately rewrites the matching label, so assigning a
	/// property is what refreshes the display.
	/// </summary>
	[System.Serializable]
	class Row {
		string _country;
		int _goals_for;
		int _goals_against;
		int _points;

		public GameObject obj;
        public TypogenicText tm_country;
        public TypogenicText tm_goals_for;
        public TypogenicText tm_goals_against;
        public TypogenicText tm_points;
		public TypogenicText position;

        public string country
        {
			set {
				_country = value;
                // The label shows the realname found under this key in
                // GameController.self.playersDict, not the key itself.
                tm_country.Text = GameController.self.playersDict[_country].realname;
            }
			get {
				return _country;
			}
        }

		public int goals_for {
			set {
				_goals_for = value;
				tm_goals_for.Text = _goals_for.ToString();
			}
			get {
				return _goals_for;
			}
        }

		public int goals_against {
			set {
				_goals_against = value;
				tm_goals_against.Text = _goals_against.ToString();
			}
			get {
				return _goals_against;
			}
        }

        public int points
        {
            set
            {
                _points = value;
                tm_points.Text = _points.ToString();
            }
            get
            {
                return _points;
            }
        }
    }

	public GameObject rowPrefab;
	Transform rowTransform;
	Row[] rows;
	/// <summary>
	/// Fixes how many rows exist. SetData drops any entries beyond this count.
	/// </summary>
	public int count = 42;

	bool isShowing;

	Move move;
	Switch button;
	ClassificationScroll scroll;

	void Awake() {
		// These paths must match the prefab hierarchy, because Transform.Find returns null when a
		// name does not match.
		rowTransform = transform.Find("rows/rows");
		move = GetComponent<Move>();
		button = transform.Find("button").GetComponent<Switch>();
		scroll = transform.Find("rows").GetComponent<ClassificationScroll>();
	}

	// Use this for initialization
	void Start() {

		rows = new Row[count];
		for(int i = 0; i < count; i++) {
			Row row = new Row();
			row.obj = Instantiate(rowPrefab) as GameObject;
			row.obj.name = i.ToString();
			row.obj.transform.parent = rowTransform;
			// Each row sits 6 units below the previous one, so row 3 is at y = -18.
			row.obj.transform.localPosition = new Vector3(0, -6 * i, -1);
			row.position = row.obj.transform.Find("country/position").GetComponent<TypogenicText>();
			row.tm_country = row.obj.transform.Find("country/name").GetComponent<TypogenicText>();
			row.tm_goals_for = row.obj.transform.Find("gf/value").GetComponent<TypogenicText>();
			row.tm_goals_against = row.obj.transform.Find("ga/value").GetComponent<TypogenicText>();
			row.tm_points = row.obj.transform.Find("points/value").GetComponent<TypogenicText>();
            rows[i] = row;
        }

		// Rows are built before subscribing, so SetData always has a complete rows array.
		Classification.self.readEvent += SetData;

		scroll.offset_limit = 0;
		scroll.Disable();

		// The panel stays hidden until SetData reactivates it on the first data.
		gameObject.SetActive(false);
	}

	void SetData(Dictionary<string, object> data) {

		// Only the first arrival slides the panel up from y -388.35 to the collapsed y -88.35
		// minus the camera offset. Later reads just refresh the text.
		if(!gameObject.activeInHierarchy){
			gameObject.SetActive(true);
			move.Init(new Vector3(-2.800171f, -388.3495f, -184.6437f), new Vector3(-2.800171f, -88.3495f - Camera2D.self.offsetY, -184.6437f), 1, "easeOutQuad");
		}

		int pos = 0;
		// Positions follow the order in which the dictionary enumerates its entries, and no
		// sorting happens here. Rows beyond the last written position keep their earlier text.
		foreach(KeyValuePair<string, object> row in data) {
			if(pos >= rows.Length) {
				break;
			}
			string country = row.Key;
			Dictionary<string, object> value = row.Value as Dictionary<string, object>;
			// Skipped entries do not use up a position, so the numbering stays contiguous.
			if(value == null || !value.ContainsKey("goalsfor") || !value.ContainsKey("goalsagainst") || !value.ContainsKey("points")) {
				continue;
			}
			int goals_for = System.Convert.ToInt32(value["goalsfor"]);
			int goals_against = System.Convert.ToInt32(value["goalsagainst"]);
			int points = System.Convert.ToInt32(value["points"]);

			// pos is zero-based, so the first filled row shows "1.".
			rows[pos].position.Text = (pos+1).ToString()+".";
			rows[pos].country = country;
			rows[pos].goals_for = goals_for;
			rows[pos].goals_against = goals_against;
			rows[pos].points = points;
			++pos;
		}
	}

	/// <summary>
	/// Show is added to AndroidBack when the panel opens and removed when it closes, so it is
	/// registered only while the panel is expanded.
	/// </summary>
	void Show() {

		if(isShowing) {
			// Collapsing returns the panel to y -88.35 minus the offset and resets the scroll
			// offset to 0.
			move.Init(new Vector3(-2.800171f, -88.3495f - Camera2D.self.offsetY, -184.6437f), 1, "easeOutQuad");
			button.Set("open", false);
			scroll.Disable();
			scroll.SetOffset(0);
			GoogleAnalytics.Event("ui", "classifications", "close", 0);
			AndroidBack.self.Remove(Show);
		} else {
			// Expanding moves the panel to y 80.67 minus the offset, 169.02 units above the
			// collapsed position.
			move.Init(new Vector3(-2.800171f, 80.67328f - Camera2D.self.offsetY, -184.6437f), 1, "easeOutQuad");
			button.Set("close", false);
			scroll.Enable();
			GoogleAnalytics.Event("ui", "classifications", "open", 0);
			AndroidBack.self.Add(Show);
		}

		// The flag flips after the branches run, so each branch tests the state from before the
		// toggle.
		isShowing = !isShowing;
	}
}
