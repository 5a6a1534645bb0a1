using System;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ScoreScriptJS : MonoBehaviour
{
    //your web PHP final addresses

    [System.NonSerialized]
    public static string url_skor_ekle = "http://highscore.example/add_high.php?";

    [System.NonSerialized]
    public static string url_liste_al  = "http://highscore.example/get_high.php?";



    public IEnumerator postScore(object ad, object skor, object cihaz)
    {

        //post score to web php hightscore script
        var highscore_url = url_skor_ekle + "ad=" + WWW.EscapeURL(Convert.ToString(ad)) + "&puan=" + WWW.EscapeURL(Convert.ToString(skor)) + "&cihaz=" + WWW.EscapeURL(Convert.ToString(cihaz));
        WWW hs_post = new WWW(highscore_url);	
        // Yielding a WWW suspends until the request completes.
        yield return hs_post; // Wait until the download is done
        // Failures are only logged, with no retry.
        if(!String.IsNullOrEmpty(hs_post.error))
        {
            print("There was an error posting the high score: " + hs_post.error);
        }
    }

}
