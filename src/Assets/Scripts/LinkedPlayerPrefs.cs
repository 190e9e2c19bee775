/*
 * Keeps a bounded list of up to 15 strings in PlayerPrefs, one key per element, named as the base
 * key, an underscore and a three-digit index (key "x", slot 3 → "x_003"). Reads stop at the first
 * missing slot. Adding to a full list shifts every element down one slot, drops slot 000 and
 * writes the new value into slot 014.
 */
using System.Collections.Generic;
using UnityEngine;

public class LinkedPlayerPrefs {
  private enum Type{
    STRING = 0,
    INT = 1,
    BOOL = 2
  };

  private const int MAXELEMENTS = 15;
  private const string DNUMBER = "D3";
  
  /// <summary>
  /// Returns only the unbroken run from slot 000 and warns if slot 000 is missing.
  /// </summary>
  public static List<string> GetString(string key){
    List<string> list = new List<string>();
    
    for(int i = 0;i < MAXELEMENTS;i++){
      string elementKey = key + "_" + i.ToString(DNUMBER);
      if(PlayerPrefs.HasKey(elementKey)){
        list.Add(PlayerPrefs.GetString(elementKey));
      }else{
        if(i <= 0)
          Debug.LogWarning("LinkedPlayerPrefs: key(" + key + ") don't have elements;");
        break;
      }
    }
    
    return list;
  }
  
  /// <summary>
  /// Writes into the first free slot, even one after a gap, where GetString will not reach it.
  /// </summary>
  public static void AddString(string key, string value){
    bool added = false;
    
    for(int i = 0;i < MAXELEMENTS;i++){
      string elementKey = key + "_" + i.ToString(DNUMBER);
     
      if(!PlayerPrefs.HasKey(elementKey)){  
        PlayerPrefs.SetString(elementKey, value);
        added = true;
        break;
      }
    }
    
    if(!added)
      ReplaceLastString(key, value);
  }

  /// <summary>
  /// Deletes all 15 slots whether or not they exist.
  /// </summary>
  public static void DeleteKey(string key){

	for(int i = 0;i < MAXELEMENTS;i++){
			string elementKey = key + "_" + i.ToString(DNUMBER);
			PlayerPrefs.DeleteKey(elementKey);
		}
	}
  
  /// <summary>
  /// Copies each slot from the next one and stops at the first gap, then writes slot 014. For
  /// example, full slots a…o followed by "p" give b…o, p.
  /// </summary>
  private static void ReplaceLastString(string key, string value){
    
    for(int i = 0;i < MAXELEMENTS - 1;i++){
      string elementKey = key + "_" + i.ToString(DNUMBER);
      string nextElementKey = key + "_" + (i+1).ToString(DNUMBER);
      
      if(PlayerPrefs.HasKey(elementKey) && PlayerPrefs.HasKey(nextElementKey)){
        PlayerPrefs.SetString(elementKey, PlayerPrefs.GetString(nextElementKey));
      }else{
        if(i <= 0)
          Debug.LogWarning("LinkedPlayerPrefs: key(" + key + ") don't have elements;");
        break;
      }
    }
    
    PlayerPrefs.SetString(key + "_" +(MAXELEMENTS - 1).ToString(DNUMBER), value);
  }
  
  public static string ToString(string key){
    string str = "LinkedPlayerPrefs(" + key + ") {";
    
    for(int i = 0;i < MAXELEMENTS;i++){
      string elementKey = key + "_" + i.ToString(DNUMBER);
      
      if(PlayerPrefs.HasKey(elementKey)){
        // Every element except slot 014 gets a trailing comma, so three elements print as "{ a, b,
        // c, }".
        str += " " + PlayerPrefs.GetString(elementKey) + (i < MAXELEMENTS - 1 ? "," : "");
      }else{  
        if(i <= 0)
          Debug.LogWarning("LinkedPlayerPrefs: key(" + key + ") don't have elements;");
        break;
      }
      
    }
    str += " }";
    
    return str;
  }
}
