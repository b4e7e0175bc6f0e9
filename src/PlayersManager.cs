/*
 * Keeps the on-screen ranking of the room's players and the local score display in step with
 * Photon. The table is rebuilt from PhotonNetwork.playerList when a player connects or
 * disconnects, when any player's score property changes, and once two seconds after Start. A
 * change to the local score also updates the total text, shows the gain in a pop-up, plays a
 * sound, flashes the text and raises the best score kept in GlobalsSingleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayersManager : Photon.MonoBehaviour {
    public List<PlayerRankInfo> playersRankInfoList = new List<PlayerRankInfo>();
    public List<RowDisplayer> rowDisplayers = new List<RowDisplayer>();
    public LORMETRO.Widgets.Table.Table table;
    public Text TotalScore;
    MyGameManager GM;
    public AudioSource ScoreUpdateAS;
    GameObject AddScoreGo;
    CanvasGroup AddScoreCg;
    Text AddScoreTxt;
    /// <summary>
    /// Last local score seen, used to work out the gain shown in the pop-up.
    /// </summary>
    int MyLastScore;

    void OnPhotonPlayerConnected(PhotonPlayer player) {
        GenerateTable();
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer player) {
        GenerateTable();
    }


    void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps) {
        PhotonPlayer player = (PhotonPlayer)playerAndUpdatedProps[0];
        string updatedProps = playerAndUpdatedProps[1].ToString();

        if (player == PhotonNetwork.player && updatedProps.Contains("score")) {
            int MyScore = player.GetScore();
            TotalScore.text = "Score :" + MyScore.ToString();
            // A zero score shows no pop-up and restarts the gain count; otherwise the gain is the
            // difference, so 1500 after 1200 shows +300.
            if (MyScore != 0) {
                int Diff = MyScore - MyLastScore;
                MyLastScore = MyScore;
                if (AddScoreCg && AddScoreTxt) {
                    AddScoreTxt.text = "+" + Diff.ToString();                 
                    Tools3WG.ShowThenHideCanvasGroup(AddScoreCg, 3, 0);
                }
                ScoreUpdateAS.Play();
                // The text flashes to red over one second, then back to black over another.
                TotalScore.DOColor(Color.red, 1f).SetEase(Ease.Flash).OnComplete(() => {
                    TotalScore.DOColor(Color.black, 1f).SetEase(Ease.Flash);
                });
            } else {
                MyLastScore = 0;
            }


            if (GlobalsSingleton.Instance.MaxScoreinaRow < player.GetScore())
                GlobalsSingleton.Instance.MaxScoreinaRow = player.GetScore();
        }


        if (updatedProps.Contains("score")) {
            GenerateTable();
        }
    }

    /// <summary>
    /// The country code is published as the player's flag property before the first table build,
    /// which waits two seconds.
    /// </summary>
    void Start() {
        if (PhotonNetwork.player != null) {
            PhotonNetwork.player.SetFlag(GlobalsSingleton.Instance.PlayerCountryCode);
        }
        Invoke("GenerateTable", 2f);
        AddScoreGo = GameObject.Find("AddScoreTxt");
        AddScoreCg = Tools3WG.GetCanvasFromGameObject(AddScoreGo);
        AddScoreTxt = AddScoreGo.GetComponentInChildren<Text>();
    }

    /// <summary>
    /// Players with an empty name are left out and the rest are sorted by descending score. Rows
    /// beyond the fixed displayers are dropped and unused displayers are cleared: with 5 players
    /// and 3 rows only the top 3 show, and with 2 players and 4 rows, rows 2 and 3 are cleared.
    /// </summary>
    void GenerateTable() {
        playersRankInfoList.Clear();
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++) {
            if (PhotonNetwork.playerList[i].name != string.Empty)
                playersRankInfoList.Add(new PlayerRankInfo(PhotonNetwork.playerList[i].name, PhotonNetwork.playerList[i].GetScore(), PhotonNetwork.playerList[i].GetFlag()));
        }

        playersRankInfoList.Sort((p1, p2) => p2.playerScore.CompareTo(p1.playerScore));

        for (int i = 0; i < playersRankInfoList.Count; i++) {
            if (i < rowDisplayers.Count) {
                rowDisplayers[i].SetRowDisplayer(playersRankInfoList[i].playerName, playersRankInfoList[i].playerScore.ToString(), playersRankInfoList[i].playerFlag);
            } else
                break;
        }

        if (playersRankInfoList.Count < rowDisplayers.Count) {
            for (int i = playersRankInfoList.Count; i < rowDisplayers.Count; i++) {
                rowDisplayers[i].ClearRow();
            }
        }
    }

    /// <summary>
    /// Logs the clicked datum's uid and the column index, or N/A when no column is given.
    /// </summary>
    private void onTableSelectedWithCol(LORMETRO.Widgets.Table.Datum datum, LORMETRO.Widgets.Table.Column column) {
        string ColName = "N/A";
        if (column != null) {
            ColName = column.idx.ToString();
        }

        print("You Clicked: " + datum.uid + " Column: " + ColName);
    }
}
