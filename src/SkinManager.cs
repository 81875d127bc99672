using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chosen ball skin, shown with its rope, and the chosen portal look, which the level takes when it is built.
/// Both are kept in PlayerPrefs. skins[i] and ropes[i] belong to skin id i.
/// </summary>
public class SkinManager : BaseSceneManager<SkinManager>
{
    public List<SkinBehavior> skins;
    public List<GameObject> ropes;
    public int currentSkin;
    public int currentSkinPortal;

    protected override void Awake()
    {
        base.Awake();
        currentSkinPortal = PlayerPrefs.GetInt("currentSkinPortal");
        SetSkin(PlayerPrefs.GetInt("currentSkin"));
    }

    public void SetSkin(int id)
    {
        currentSkin = id;
        PlayerPrefs.SetInt("currentSkin", id);
        for (int i = 0; i < skins.Count; i++)
        {
            skins[i].gameObject.SetActive(i == id);
            ropes[i].SetActive(i == id);
        }
    }

    public void SetSkinPortal(int id)
    {
        currentSkinPortal = id;
        PlayerPrefs.SetInt("currentSkinPortal", id);
    }

    public SkinBehavior ActiveSkin()
    {
        return skins[currentSkin];
    }

    public GameObject ActiveRope()
    {
        return ropes[currentSkin];
    }
}
