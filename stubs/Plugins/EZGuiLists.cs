// Stand-in for the EZ GUI plug-in's scroll list and list items: plain, only the members the app's scripts call.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A text entry of a list; its text is the SpriteText that CreateItem puts on its GameObject.</summary>
public class UIListItem : MonoBehaviour
{
    public string Text
    {
        get { return GetComponent<SpriteText>().Text; }
        set { GetComponent<SpriteText>().Text = value; }
    }
}

/// <summary>A tappable entry of a list that carries a Data value.</summary>
public class UIListButton : UIListItem, IUIObject
{
    readonly List<EZValueChangedDelegate> valueChanged_ = new List<EZValueChangedDelegate>();

    public object Data { get; set; }

    public void AddValueChangedDelegate(EZValueChangedDelegate del)
    {
        valueChanged_.Add(del);
    }

    /// <summary>Simulates a tap: calls every value-changed delegate with this button.</summary>
    public void tap()
    {
        foreach (EZValueChangedDelegate del in valueChanged_.ToArray())
            del(this);
    }
}

/// <summary>A list whose items are child GameObjects named "item0", "item1", ...</summary>
public class UIScrollList : MonoBehaviour
{
    readonly List<UIListItem> items_ = new List<UIListItem>();

    /// <summary>The current items, in order.</summary>
    public IReadOnlyList<UIListItem> items
    {
        get { return items_.AsReadOnly(); }
    }

    public float ScrollPosition { get; set; }

    /// <summary>
    /// Adds a child item of the prefab's item type (UIListButton if the prefab has one, else
    /// UIListItem) with a SpriteText showing text, and returns the item.
    /// </summary>
    public UIListItem CreateItem(GameObject prefab, string text)
    {
        GameObject go = new GameObject("item" + items_.Count);
        go.transform.parent = transform;
        go.AddComponent<SpriteText>();

        UIListItem item;
        if (prefab != null && prefab.GetComponent<UIListButton>() != null)
            item = go.AddComponent<UIListButton>();
        else
            item = go.AddComponent<UIListItem>();
        item.Text = text;

        items_.Add(item);
        return item;
    }

    /// <summary>
    /// Removes every item: each is detached from the list, then destroyed if destroy is set,
    /// otherwise deactivated.
    /// </summary>
    public void ClearList(bool destroy)
    {
        foreach (UIListItem item in items_)
        {
            GameObject go = item.gameObject;
            go.transform.parent = null;
            if (destroy)
                Object.Destroy(go);
            else
                go.SetActive(false);
        }
        items_.Clear();
    }

    /// <summary>Items are not laid out here, so there is nothing to move.</summary>
    public void RepositionItems()
    {
    }
}
