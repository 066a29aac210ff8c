/*
 * Tabbed book dialog. Show opens it and selects the first tab when opened from the aquarium,
 * otherwise the second. SetSelectedTab clears the Selected animator flag and hides the page of
 * every tab, then marks and shows the chosen one; tabs reach it through the static instance set in
 * Awake. The logs button is shown only when the config allows viewing logs.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;

public class frameBook : MonoBehaviour
{
    public List<frameBookTab> Tabs = new List<frameBookTab>();
    public frameBookTab SelectedTab;

    public static frameBook instance;

    public bool OpeningFromAquarium;
    public RectTransform btLogs;

    private void OnEnable()
    {
        btLogs.gameObject.SetActive(Main.main.Config.CanViewLogs);
    }

    private void Awake()
    {
        instance = this;
    }

    public void SetSelectedTab(frameBookTab tab)
    {
        foreach (var item in Tabs)
        {
            item.Animator.SetBool("Selected", false);
            item.RectTransform.gameObject.SetActive(false);
        }

        tab.Animator.SetBool("Selected", true);
        tab.RectTransform.gameObject.SetActive(true);
    }

    public void Show(bool openingFromAquarium = true)
    {
        OpeningFromAquarium = openingFromAquarium;
        Dialogs.ShowDialog(gameObject);
        if (openingFromAquarium)
            SetSelectedTab(Tabs[0]);
        else
            SetSelectedTab(Tabs[1]);
    }

    public void Logs()
    {
        Dialogs.ShowDialog(Main.main.frameLog.gameObject);
    }
}
