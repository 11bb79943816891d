/*
 * Writes bound data into the Text on this object and animates changes for the counters named
 * power, food, wood, ore, silver, stone and gold. Plain data is converted to a string, and a
 * Hashtable may carry content, hide and color. For those counters, new content starts a coroutine
 * that waits 2.7 seconds, scales the text up and tweens the number with iTween. Each step calls
 * JumpNumber or JumpResouse, and JumpEnd finally writes the full string and scales back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Text.RegularExpressions;

public class UIBindChild_Text : UIBindChildBase {
	private int jumpnu = 0;
	/// <summary>
	/// Latest content string, which JumpEnd writes as the final text.
	/// </summary>
	private string str;
	/// <summary>
	/// start and end hold the current text and the new content with ASCII letters removed, used as
	/// ResouseJump's tween bounds.
	/// </summary>
	private string start;
	private string end;

	/// <summary>
	/// Content of the last animation started, so a repeated identical update starts no second
	/// animation.
	/// </summary>
	private string onlystr;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}
	void Awake()
	{

	}


	public void JumpNumber(float fValue)
	{
		Text numText = transform.GetComponent<Text> ();
		// The tweened value is truncated to a whole number, so 1234.7 shows as 1234.
		long value = (long)fValue;
		string cost = value.ToString();
		numText.text = cost;
	}


	public void JumpResouse(float fValue)
	{
		Text numText = transform.GetComponent<Text> ();
		float value = fValue;
		// Shows one decimal place, with the last character of str added when it is a letter;
		// tweening towards "12.5K" shows values like "11.3K".
		string cost = value.ToString("f1");
		string s = str.Substring(str.Length-1,1);
		char[] charArr = s.ToCharArray();
		if (Char.IsLetter (charArr [0])) {
			cost += s;
			numText.text = cost;
		} else {
			numText.text = cost;
		}
	
	}

    public IEnumerator PowerJumpNumber()
    {     
		Text text =transform.GetComponent<Text> ();
		yield return new WaitForSeconds(2.7f);
		iTween.ScaleTo(this.gameObject, iTween.Hash("scale", new Vector3(1.5f,1.5f, 1.5f), "islocal", true ,"time", 0.2f , "easetype", iTween.EaseType.easeInCubic));
		// Both the current text and str must parse as floats here.
		iTween.ValueTo(this.gameObject, iTween.Hash("from",float.Parse(text.text),"to",float.Parse(str),"delay",0.2f, "time",0.5f,"onupdate","JumpNumber","onupdatetarget",this.gameObject,
			                                            "oncomplete","JumpEnd","oncompleteparams","end","oncompletetarget",this.gameObject));

    }
	
	public IEnumerator ResouseJump()
	{
		yield return new WaitForSeconds(2.7f);
		iTween.ScaleTo(this.gameObject, iTween.Hash("scale", new Vector3(1.5f,1.5f, 1.5f), "islocal", true ,"time", 0.2f , "easetype", iTween.EaseType.easeInCubic));
		iTween.ValueTo(this.gameObject, iTween.Hash("from",float.Parse(start),"to",float.Parse(end),"delay",0.2f, "time",0.5f,"onupdate","JumpResouse","onupdatetarget",this.gameObject,
			"oncomplete","JumpEnd","oncompleteparams","end","oncompletetarget",this.gameObject));

	}
	public void JumpEnd() 
	{
		Text text =transform.GetComponent<Text> ();
		text.text = str;
		iTween.ScaleTo(this.gameObject, iTween.Hash("scale", new Vector3(1f,1f, 1f), "islocal", true ,"time", 0.3f , "easetype", iTween.EaseType.easeOutExpo));	

	}




	// public function
	protected void UpdateData( System.Object data )
	{
		if ( data == null ) {
			return;
		}

		Text text = transform.GetComponent<Text>();
		if (text == null) {
			return;
		}
		int lang=0;
		if (data.GetType() == typeof(Hashtable)) {

			Hashtable table = data as Hashtable;
			if (table.ContainsKey ("lang")) {
				lang = Convert.ToInt32(table ["lang"]);
			}
			if( table.ContainsKey("content") ) {
				str = table["content"].ToString();

				// Stripping letters turns a value such as 12.5K into 12.5 for the tween.
				start = Regex.Replace(text.text, "[a-zA-Z]", string.Empty);
				end = Regex.Replace(str,"[a-zA-Z]",string.Empty);
				// power animates with ResouseJump when the content has a decimal point and with
				// PowerJumpNumber otherwise. The text is set directly when it already equals the
				// content or reads 999999.
				if (transform.name == "power") {
					if (text.text != "999999" && text.text != str) {
						if (str.Contains (".")) {
							if( str != onlystr) {
								StartCoroutine (ResouseJump());
								onlystr = str;
							}
						} else {
							if( str != onlystr) {
								StartCoroutine (PowerJumpNumber ());
								onlystr = str;
							}
						}
					} else {
						text.text = str;
					}
				} else if (transform.name == "food") {
					if (text.text != "999.0K" && text.text != str) {
						if( str != onlystr) {
							StartCoroutine (ResouseJump ());
							onlystr = str;
						}
					} else {
						text.text = str;
					}
				} else if (transform.name == "wood") {
					if (text.text != "999.0K" && text.text != str) {
						if( str != onlystr) {
							StartCoroutine (ResouseJump ());
							onlystr = str;
						}
					} else {
						text.text = str;
					}
				} else if (transform.name == "ore"&& text.text != str) {
					if (text.text != "999.0K" ) {
						if( str != onlystr) {
							StartCoroutine (ResouseJump ());
							onlystr = str;
						}
					} else {
						text.text = str;
					}
				} else if (transform.name == "silver") {
					if (text.text != "999.0K" && text.text != str) {
						if( str != onlystr) {
							StartCoroutine (ResouseJump ());
							onlystr = str;
						}
					} else {
						text.text = str;
					}
				} else if (transform.name == "stone") {
					if (text.text != "999.0K" && text.text != str) {
						if( str != onlystr) {
							StartCoroutine (ResouseJump ());
							onlystr = str;
						}
					} else {
						text.text = str;
					}
				}  else if( transform.name == "gold") {
					// gold animates with PowerJumpNumber unless the text reads "0" or already
					// matches.
					if (text.text != "0" && text.text != str) {
						if( str != onlystr) {
							StartCoroutine (PowerJumpNumber ());
							onlystr = str;
						}
					} else {
						text.text = str;
					}
				}else {
					text.text = str;
				}
			}
			if( table.ContainsKey("hide") ) {
				bool isHide = Convert.ToBoolean( table["hide"] );
				// hide true hides the text's object and false shows it; the object is only toggled
				// when its state differs.
				if( text.IsActive() == isHide ) {
					text.gameObject.SetActive ( !isHide );
				}
			}
			if( table.ContainsKey("color") ) {
				// The color value must be a UnityEngine.Color for this cast to succeed.
				Color color = (Color)table["color"];
				text.color = color;
			}

		} else {
			text.text = Convert.ToString (data);
		}
	}
}
