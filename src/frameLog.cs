/*
 * Downloads game logs for one level or for all levels, shows them as a paged table and can export
 * them. LoadLogs is the entry point, called on enable, on BoardSaveLoad's OnLoaded event and after
 * level or toggle changes. It updates the labels, shows or hides the level picker, cancels any
 * download still running and starts LoadLog. LoadLog fetches JSON, parses each entry into a
 * GameLog, drops skipped runs and sorts the rest. It then renders them through GameLogs and sets
 * up the page buttons once the text has been laid out. Paging moves the label's pageToDisplay
 * within its page count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using PathologicalGames;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Object = System.Object;

public class frameLog : MonoBehaviour
{
    public int Level = 1;
    /// <summary>
    /// Set in Awake, so it points at the most recently awakened screen.
    /// </summary>
    public static frameLog instance;
    public TextMeshProUGUI labelLoading;
    public TextMeshProUGUI labelLogs;
    public CanvasGroup LogValues;
    public RectTransform LogLoading;
    public GameLogs GameLogs;
    public TextMeshProUGUI labelLevel;
    public Toggle AllLevels;
    public CanvasGroup CanvasGroupLevels;
    public RectTransform btPriorPage;
    public RectTransform btNextPage;
    public RectTransform btExportExcel;
    public TextMeshProUGUI labelPage;

    private void Awake()
    {
        // The handler is added in Awake and removed in OnDestroy, which ties the subscription to
        // this object's lifetime.
        BoardSaveLoad.Instance.OnLoaded += LoadLogs;
        instance = this;
        // The paging and export buttons stay hidden until a download succeeds.
        btPriorPage.gameObject.SetActive(false);
        btNextPage.gameObject.SetActive(false);
        btExportExcel.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        BoardSaveLoad.Instance.OnLoaded -= LoadLogs;
    }

    public void LoadLogs()
    {
        if (AllLevels.isOn)
        {
            labelLoading.text = "<color=yellow>ALL Levels<br>Loading Logs...";
        }
        else
        {
            labelLoading.text = string.Format("Level <color=yellow>{0}<br>Loading Logs...", Level);
        }

        labelLevel.text = string.Format("Level <color=yellow>{0}</color>", Level);

        // The level picker fades out only when all levels are chosen, and the activeSelf checks
        // stop either fade from restarting on every load.
        if (AllLevels.isOn && CanvasGroupLevels.gameObject.activeSelf)
        {
            CanvasGroupLevels.DOFade(0, 0.2f).OnComplete(() => { CanvasGroupLevels.gameObject.SetActive(false); });
        }

        if (!AllLevels.isOn && !CanvasGroupLevels.gameObject.activeSelf)
        {
            CanvasGroupLevels.gameObject.SetActive(true);
            CanvasGroupLevels.DOFade(1, 0.2f);
        }

        // Stopping earlier coroutines keeps a slow earlier download from replacing the table with
        // another level's logs after a quick change.
        StopAllCoroutines();
        StartCoroutine(LoadLog(Board.board));
        LogLoading.gameObject.SetActive(true);
        LogValues.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        LoadLogs();
    }

    public IEnumerator LoadLog(Board board)
    {
        string url;

        // With all levels chosen no filter is sent; otherwise the query asks only for entries
        // whose Level equals the current level.
        if (AllLevels.isOn)
        {
            url = "https://game-logs.example/Logs.json";
        }
        else
        {
            url = string.Format("https://game-logs.example/Logs.json?orderBy=%22Level%22&equalTo={0}", Level);
        }

        using (var webRequest = UnityWebRequest.Get(url))
        {
            yield return webRequest.SendWebRequest();


            // Only a network error shows the error text; any other response is parsed as JSON.
            if (webRequest.isNetworkError)
            {
                Debug.Log("Error: " + webRequest.error);
                labelLoading.text = "<color=red>Error</color><br>" + webRequest.error;
            }
            else
            {
                GameLogs.GameLogsList.Clear();
                var json = JSON.Parse(webRequest.downloadHandler.text);

                // Each child of the root is one record and is parsed again by JsonUtility from its
                // own JSON text, so the children's keys are ignored.
                foreach (var d in json.Children)
                {
                    GameLogs.GameLogsList.Add(JsonUtility.FromJson<GameLog>(d.ToString()));
                }

                // Rows for levels 3 and 1 come out with level 1 first, and within a level the
                // higher GameVersionAsNumber comes first.
                GameLogs.GameLogsList = GameLogs.GameLogsList
                    .Where(l => !l.Skipped)
                    .OrderBy(l => l.Level)
                    .ThenByDescending(l => l.GameVersionAsNumber)
                    .ToList();


                labelLogs.autoSizeTextContainer = true;
                labelLogs.text = GameLogs.Titles() + GameLogs.ToText();
                LogValues.gameObject.SetActive(true);
                LogValues.alpha = 0;
                LogValues.DOFade(1, 0.5f).OnComplete(() => { LogLoading.gameObject.SetActive(false); });
                labelLogs.pageToDisplay = 1;
                // The short wait lets TextMesh Pro lay out the new text, so pageCount reflects it
                // before the page buttons and label use it.
                yield return new WaitForSeconds(0.2f);
                btPriorPage.gameObject.SetActive(labelLogs.textInfo.pageCount > 1);
                btNextPage.gameObject.SetActive(labelLogs.textInfo.pageCount > 1);
                btExportExcel.gameObject.SetActive(true);
                labelPage.text = string.Format("{0}/{1}", labelLogs.pageToDisplay, labelLogs.textInfo.pageCount);
            }
        }

        yield return null;
    }

    public void ChangeAllLevels()
    {
        LoadLogs();
    }

    public void ExportToExcel()
    {
        GameLogs.ExportToExcel();
    }

    public void NextLevel()
    {
        // The level stays between 1 and 100, and a reload happens only when it actually changes.
        if (Level < 100)
        {
            Level++;
            LoadLogs();
        }
    }

    public void PriorLevel()
    {
        if (Level > 1)
        {
            Level--;
            LoadLogs();
        }
    }

    public void PriorPage()
    {
        // The page stays between 1 and pageCount, and the page label is refreshed even when the
        // page does not move.
        if (labelLogs.pageToDisplay > 1)
        {
            labelLogs.pageToDisplay--;
        }

        labelPage.text = string.Format("{0}/{1}", labelLogs.pageToDisplay, labelLogs.textInfo.pageCount);
    }

    public void NextPage()
    {
        if (labelLogs.pageToDisplay < labelLogs.textInfo.pageCount)
        {
            labelLogs.pageToDisplay++;
        }

        labelPage.text = string.Format("{0}/{1}", labelLogs.pageToDisplay, labelLogs.textInfo.pageCount);
    }

    [Serializable]
    public class LogDictionary
    {
        public string id;
        public GameLog GameLog;
    }

    [Serializable]
    public class LogDictionarys
    {
        public List<LogDictionary> Logs;
    }
}
