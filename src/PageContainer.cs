/*
 * Splits an IList into fixed-size pages for a previous/next pager. Init stores the list and
 * callback, clamps the start page and pushes that page's items. The buttons wired in Start then
 * step CurrentPage and push each new page through the same callback, and UpdateUI refreshes the
 * buttons and the label. Init must run before any button is clicked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cirrious.CrossCore;
using UnityEngine;
using SellaZo.Services;

public class PageContainer : MonoBehaviour
{
    private Action<object> _OnPageChanged;
    private IList _List;
    public int ElementPerPage = 6;
    public int CurrentPage = 0;
    public int Max = 0;

    public string Format = "{0}/{1}";
    public UILabel Details;
    public UIButton PreviousBtn;
    public UIButton NextBtn;

    private void Start()
    {
        EventDelegate.Add(PreviousBtn.onClick, OnPreviourBtnClicked);
        EventDelegate.Add(NextBtn.onClick, OnNextBtnClicked);
    }

    private void OnNextBtnClicked()
    {
        if (CurrentPage + 1 < MaxPage)
        {
            _OnPageChanged(GetPageList(++CurrentPage));
        }

        UpdateUI();
    }

    private void OnPreviourBtnClicked()
    {
        if (CurrentPage > 0)
        {
            _OnPageChanged(GetPageList(--CurrentPage));
        }

        UpdateUI();
    }

    private void UpdateUI()
    {
        NextBtn.gameObject.SetActive(CurrentPage + 1 < MaxPage);
        PreviousBtn.gameObject.SetActive(CurrentPage != 0);
        // An empty list has no pages, so the label still reads 1/1.
        Details.text = string.Format(Format, CurrentPage + 1, Math.Max(MaxPage, 1));
    }

    public void Init<T>(T list, Action<object> onPageChanged, int toPage = 0) where T:IList
    {
        _List = (IList)list;
        _OnPageChanged = onPageChanged;
        // 13 items at 6 per page give 3 pages, so toPage 5 becomes page 2; an empty list uses page
        // 0.
        if (toPage >= MaxPage)
        {
            CurrentPage = MaxPage > 0 ? MaxPage - 1 : 0;
        }
        else
        {
            CurrentPage = toPage;
        }
        _OnPageChanged(GetPageList(CurrentPage));
        UpdateUI();
    }

    public IList GetPageList(int page)
    {
        var listToPage = new List<object>();

        // Page 2 of 13 items: start 12, end 18, clamped to 13, so the page holds one item.
        int start = page*ElementPerPage;
        int end = start + ElementPerPage;
        int max = _List.Count <= end ? _List.Count : end;
        for (int i = start; i < max; i++)
        {
            listToPage.Add(_List[i]);
        }
        return listToPage;
    }

    public int MaxPage
    {
        get
        {
            // Ceiling division, recomputed on every read: 13 / 6 gives 2, and the remainder adds a
            // third page. ElementPerPage must be positive.
            int max = _List.Count/ElementPerPage;
            max += (_List.Count % ElementPerPage) > 0f ? 1 : 0;
            Max = max;
            return max;
        }
    }
}
