/*
 * Loads tk2d sprite collections and fonts for the current language. Inspector arrays pair each
 * LanguageCode with tables from names to asset paths. The persistent singleton resolves every name
 * in m_spriteList and m_fontList for Language.CurrentLanguage() into dictionaries, on init and
 * whenever setLanguageAsset runs again. It must therefore be called again after the language
 * changes. A language code with no table falls back to the first language table, and a missing
 * name falls back to that table's first entry.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class tk2dFontDataList
{
  public LanguageCode m_lcode;
  public tk2dFontDataSet[] m_fontSet;

  public tk2dFontData getFontDataByName(string _name)
  {
    for (int ii=0; ii<m_fontSet.Length; ii++)
    {
      if (m_fontSet[ii].m_name == _name)
      {
        return Util.getFontDataFromPath(m_fontSet[ii].m_fontDataPath);
      }
    }
    // An unknown name resolves to this language's first font set.
    return Util.getFontDataFromPath(m_fontSet[0].m_fontDataPath);
  }
}
[System.Serializable]
public class tk2dFontDataSet
{
  public string m_name;
  public string m_fontDataPath;
}

[System.Serializable]
public class tk2dSpriteDataList
{
  public LanguageCode m_lcode;
  public tk2dSpriteDataSet[] m_spriteSet;

  public tk2dSpriteCollectionData getSpriteDataByName(string _name)
  {
    for (int ii=0; ii<m_spriteSet.Length; ii++)
    {
      if (m_spriteSet[ii].m_name == _name)
      {
        return Util.getSpriteDataFromPath(m_spriteSet[ii].m_spriteDataPath);
      }
    }
    // An unknown name resolves to this language's first sprite set.
    return Util.getSpriteDataFromPath(m_spriteSet[0].m_spriteDataPath);
  }
}

[System.Serializable]
public class tk2dSpriteDataSet
{
  public string m_name;
  public string m_spriteDataPath;
}
[System.Serializable]
public class tk2dLocalizeTextMeshData
{
  public LanguageCode m_lcode;
  public Vector3 m_offsetScale;
  public Vector3 m_offsetPos;
  public float m_spacing;
  public float m_lineSpacing;
}

public class MultiLanguageSetting : MonoSingleton<MultiLanguageSetting> 
{
  public string[] m_spriteList;
  public string[] m_fontList;
  public tk2dFontDataList[] m_langFontList;
  public tk2dSpriteDataList[] m_langSpriteList;

  protected Dictionary<string, tk2dSpriteCollectionData> m_spriteCollections;
  protected Dictionary<string, tk2dFontData> m_fontCollections;
  protected int m_currentSpriteIndex;
  protected int m_currentFontIndex;
  private const int DEFAULT_SPRITE_INDEX = 0;
  private const int DEFAULT_FONT_INDEX = 0;

  protected override void init()
  {
    base.init();
    DontDestroyOnLoad(gameObject);
    gameObject.name = "MultiLanguageSystem";
    m_spriteCollections = new Dictionary<string, tk2dSpriteCollectionData>();
    m_fontCollections = new Dictionary<string, tk2dFontData>();
    setLanguageAsset();
  }

  public tk2dSpriteCollectionData getSpriteCollectionData(string _name)
  {
    if (m_spriteCollections.ContainsKey(_name))
    {
      return m_spriteCollections[_name];
    }
    // A name that is not cached yields a newly constructed object rather than null.
    return new tk2dSpriteCollectionData();
  }

  public tk2dFontData getFontData(string _name)
  {
    if (m_fontCollections.ContainsKey(_name))
    {
      return m_fontCollections[_name];
    }
    return new tk2dFontData();
  }
  
  public void setLanguageAsset()
  {
    //Sprite Collection
    m_spriteCollections.Clear();
    tk2dSpriteCollectionData temp = null;
    // Names whose path resolves to null are left out, so the getters return the fallback for them;
    // names must be unique, as Dictionary.Add throws on a repeat.
    for (int ii=0; ii<m_spriteList.Length; ii++)
    {
      temp = null;
      temp = getLangSpriteData(Language.CurrentLanguage(), m_spriteList[ii]);
      if (temp != null)
        m_spriteCollections.Add(m_spriteList[ii], temp);
    }
    
    m_fontCollections.Clear();
    tk2dFontData tempFont = null;
    for (int ii=0; ii<m_fontList.Length; ii++)
    {
      tempFont = null;
      tempFont = getLangFontData(Language.CurrentLanguage(), m_fontList[ii]);
      if (tempFont != null)
        m_fontCollections.Add(m_fontList[ii], tempFont);
    }

  }

  public tk2dFontData getLangFontData(LanguageCode _code, string _name)
  {
    for (int ii=0; ii<m_langFontList.Length; ii++)
    {
      if (m_langFontList[ii].m_lcode == _code)
      {
        return m_langFontList[ii].getFontDataByName(_name);
      }
    }
    // A language with no table uses the first language table.
    return m_langFontList[0].getFontDataByName(_name);
  }
  public tk2dSpriteCollectionData getLangSpriteData(LanguageCode _code, string _name)
  {
    for (int ii=0; ii<m_langSpriteList.Length; ii++)
    {
      if (m_langSpriteList[ii].m_lcode == _code)
      {
        return m_langSpriteList[ii].getSpriteDataByName(_name);
      }
    }
    return m_langSpriteList[0].getSpriteDataByName(_name);
  }
}
