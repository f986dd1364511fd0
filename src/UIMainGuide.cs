/*
 * Shows a grid of guide cards for either roles or monsters. Initialize caches the AngelGuideSystem
 * and instantiates a fixed pool of CardCount hidden cards under the grid. ChangePage fills the
 * cards in the chosen dictionary's enumeration order and sets stars, name and picture from each
 * entry's GuideBits count. It then hides the unused cards. IsOpenPicture and GetGuideData both
 * read the cached system, so Initialize must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMainGuide : NGUIChildGUI
{
    /// <summary>
    /// Size of the card pool; ChangePage shows at most this many entries.
    /// </summary>
    const int CardCount = 21;

    #region GUI_SmartObject - 不要填程式碼
    private const string GUI_SMARTOBJECT_NAME = "UIMainGuide";
    #endregion

    #region New - 請依規則撰寫程式碼，之前的GUI請留在, 避免Designer 產生的程式碼錯誤
    public UIGuideCard CardPrefab;

    public UIScrollView svCardList;
    public UIGrid gdCardList;

    AngelGuideSystem AngelGuideSystem;
    
    [HideInInspector]
    public List<UIGuideCard> CardList = new List<UIGuideCard>();

    AngelGuideState.GuideType MainType;

    #region SmartObject
    private UIMainGuide()
        : base(GUI_SMARTOBJECT_NAME)
    {
    }
    #endregion

    public override void Initialize()
    {
        base.Initialize();
        AngelGuideSystem = EOA4Application.instance.m_AngelGuideSystem;

        GenerateAllCard();
    }

    void GenerateAllCard()
    {
        // Without a prefab, no cards are created.
        if (CardPrefab == null)
        {
            return;
        }

        CardList.Clear();

        for (int i = 0; i < CardCount; i++)
        {
            UIGuideCard Card = Instantiate(CardPrefab) as UIGuideCard;


            Card.transform.parent = gdCardList.transform;
            Card.transform.localScale = Vector3.one;
            Card.transform.localRotation = Quaternion.identity;
            Card.transform.localPosition = Vector3.zero;

            // Names are zero-padded to two digits, for example card07 and card12.
            Card.name = "card" + (i < 10 ? "0" + i.ToString() : i.ToString());

            Card.gameObject.SetActive(false);

            CardList.Add(Card);
        }
        // The source prefab object is deactivated after cloning.
        CardPrefab.gameObject.SetActive(false);

        gdCardList.repositionNow = true;
    }

    public void ChangePage(AngelGuideState.GuideType type)
    {
        MainType = type;
        int count = 0;

        var nowDict = GetGuideData();

        foreach (GuideData data in nowDict.Values)
        {
            if (count >= CardCount)
            {
                break;
            }

            CardList[count].gameObject.SetActive(true);

            var cardData = GameDataDB.AngelPictureDB.GetData(data.AngelPictureGUID);

            // Stars equal the GuideBits count; the real name shows once there is at least one bit,
            // otherwise ????.
            CardList[count].SetStarCount(data.GuideBits.Count);
            CardList[count].userData = data.AngelPictureGUID;

            if (data.GuideBits.Count > 0)
            {
                CardList[count].SetCardName(GameDataDB.GetString(cardData.PictureName));
            }
            else
            {
                CardList[count].SetCardName("????");
            }

            // The picture opens at four or more GuideBits, so three bits show the name but keep
            // the picture hidden.
            if (IsOpenPicture(data.AngelPictureGUID))
            {
                TextureManagerDBF texData = GameDataDB.TextureManagerDB.GetData(cardData.TexManager);
                CardList[count].SetPicture(texData.AtlasName, texData.TextureName);
            }
            else
            {
                CardList[count].HidePicture();
            }

            count++;
        }

        // Cards left over from a larger earlier page are hidden.
        for (int i = count; i < CardList.Count; i++)
        {
            CardList[i].gameObject.SetActive(false);
        }
    }

    public bool IsOpenPicture(int index)
    {
        var nowDict = AngelGuideSystem.GetGuideData(index);

        return nowDict.GuideBits.Count >= 4;
    }

    public Dictionary<int, GuideData> GetGuideData()
    {
        // Any type other than Role selects the monster list.
        if (MainType == AngelGuideState.GuideType.Role)
        {
            return AngelGuideSystem.RoleList;
        }
        else
        {
            return AngelGuideSystem.MonsterList;
        }
    }
    #endregion
}
