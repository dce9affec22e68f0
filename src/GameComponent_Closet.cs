/*
 * Defines the shop catalogue: Pop_BuyableDef describes one dauber, card skin, caller or photo
 * dauber item, and the Pop_Buyables asset keeps them in a list. An item's position in that list is
 * what gets passed to GameVars.bingo's owned and selected lookups. The queries walk the list,
 * checking those flags and the player's XP level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Pop_BuyableDef
{
	public enum Category
	{
		Dauber,
		CardSkin,
		Caller,
        PhotoDaubers,
    }

    [SerializeField]
    public int importedIndex;

    [SerializeField]
	public Category category;

    [SerializeField]
    public string displayName;

    [SerializeField]
    public int price;

    [SerializeField]
    public int requiredXPLevel;

    [SerializeField]
    public Sprite shopSprite;

    [SerializeField]
    public Sprite gameSprite;

    [SerializeField]
    public Texture gameTexture;

    [SerializeField]
    public bool startOwnedAndSelected;

    [SerializeField]
    public int groupIndex;

    [SerializeField]
	public bool isReward;
    [SerializeField]
    public string rewardGroup;
    
    /// <summary>
    /// Set from the list position by SetIndices, so it is only current after a GetAll call.
    /// </summary>
    [HideInInspector]
    public int index;

    /// <summary>
    /// Debug text such as "{3}  Dauber : name  -&gt; 100", followed by the shop sprite name when
    /// one is set.
    /// </summary>
    public override string ToString()
    {
        string r = "{" + importedIndex + "}" + "  " + category + " : " + displayName + "  -> " + price;

        if (shopSprite != null)
        {
            r += "   " + shopSprite.name;
        }

        return r;
    }
}

[CreateAssetMenu]
public class Pop_Buyables : ScriptableObject
{
    [SerializeField]
    public List<Pop_BuyableDef> buyableDefs;

	public void DoSetDirty()
	{
	}

    /// <summary>
    /// True as soon as any item with a non-zero required level is unlocked at the current XP level;
    /// level-0 items never count, so a list of only level-0 items returns false.
    /// </summary>
    public bool CanShowShopScreenFirstTime()
    {
        var xpCurrentLevel = GameVars.bingo.GetXPLevel();

        for (int i = 0; i < buyableDefs.Count; i++)
        {
            Pop_BuyableDef buyable = buyableDefs[i];
            if (buyable.requiredXPLevel != 0 && xpCurrentLevel >= buyable.requiredXPLevel)
            {
                return true;
            }
        }
        return false;
    }

    public int GetNumUnboughtBuyables()
    {
        var d = GameVars.bingo;
        var r = 0;

        for( int i = 0; i < buyableDefs.Count; ++i)
        {
            var bd = buyableDefs[i];

            if( bd.isReward )
            {
                continue;
            }

            // The +1 and -1 cancel, so the test is XP level ≥ requiredXPLevel, e.g. required 3
            // passes at level 3.
            int biRequireXPLevel = bd.requiredXPLevel + 1;
            bool bRequiredXPLevelPassed = GameVars.bingo.GetXPLevel() >= biRequireXPLevel - 1;

            if( bRequiredXPLevelPassed == true )
            {
                // Counts unlocked, non-reward items that are not owned, checked by list position.
                if( d.GetOwnedShopItem(i) == false )
                    r++;
            }
        }
        
        return r;
        
    }

    /// <summary>
    /// Returns the list itself, not a copy, after refreshing every index.
    /// </summary>
    public List<Pop_BuyableDef> GetAll()
    {
        SetIndices();

        return buyableDefs;
    }

    public void SetIndices()
    {
        for (int i = 0; i < buyableDefs.Count; i++)
        {
            Pop_BuyableDef buyable = buyableDefs[i];
            buyable.index = i;
        }
    }

    /// <summary>
    /// Builds a new list of that category in catalogue order.
    /// </summary>
    public List<Pop_BuyableDef> GetAll(Pop_BuyableDef.Category category)
    {
        SetIndices();

        List<Pop_BuyableDef> returnList = new List<Pop_BuyableDef>();
        for (int i = 0; i < buyableDefs.Count; i++)
        {
            Pop_BuyableDef buyable = buyableDefs[i];

            if (buyable.category == category)
            {
                returnList.Add(buyable);
            }
        }
        return returnList;
    }

    public Pop_BuyableDef GetDef(int index)
    {
        return buyableDefs[index];
    }


    public Pop_BuyableDef GetSelectedDaub()
    {
        var gan = GameVars.bingo;

        for (int i = 0; i < buyableDefs.Count; i++)
        {
            Pop_BuyableDef shopitem = buyableDefs[i];

            if (shopitem.category == Pop_BuyableDef.Category.Dauber) // dauber
            {
                if (gan.GetSelectedShopItem(i))
                {
                    return shopitem;
                }
            }
        }

        // With no dauber selected this falls back to entry 0 whatever its category; an empty list
        // throws ArgumentOutOfRangeException here.
        return buyableDefs[0]; // we should always return something valid.
    }

    /// <summary>
    /// Clears every card skin's selection, then selects each skin whose groupIndex matches, so
    /// skins sharing a group all end up selected and an unmatched index leaves none.
    /// </summary>
    public void SetSelectedCardSkinIndex(int index)
    {
        var gan = GameVars.bingo;

        for (int i = 0; i < buyableDefs.Count; i++)
        {
            Pop_BuyableDef shopitem = buyableDefs[i];

            if (shopitem.category == Pop_BuyableDef.Category.CardSkin) 
            {
                gan.SetSelectedShopItem(i, false);

                if( shopitem.groupIndex == index)
                {
                    gan.SetSelectedShopItem(i, true );
                }
            }
        }
    }

    public Pop_BuyableDef GetSelectedCardSkin()
    {
        var gan = GameVars.bingo;

        for (int i = 0; i < buyableDefs.Count; i++)
        {
            Pop_BuyableDef shopitem = buyableDefs[i];

            if (shopitem.category == Pop_BuyableDef.Category.CardSkin) // Card Skin.
            {
                if (gan.GetSelectedShopItem(i))
                {
                    return shopitem;
                }
            }
        }

        // With no skin selected, falls back to the first card skin and then to entry 0.
        for (int i = 0; i < buyableDefs.Count; i++)
        {
            Pop_BuyableDef shopitem = buyableDefs[i];

            if (shopitem.category == Pop_BuyableDef.Category.CardSkin) // Card Skin.
            {
                return shopitem;
            }
        }

        return buyableDefs[0]; // we should always return something valid.
    }

    public Pop_BuyableDef GetSelectedCaller()
    {
        var gan = GameVars.bingo;

        for (int i = 0; i < buyableDefs.Count; i++)
        {
            Pop_BuyableDef shopitem = buyableDefs[i];

            if (shopitem.category == Pop_BuyableDef.Category.Caller) 
            {
                if (gan.GetSelectedShopItem(i))
                {
                    return shopitem;
                }
            }
        }

        // As with daubers, falls back to entry 0 whatever its category.
        return buyableDefs[0]; // we should always return something valid.
    }
}
