/*
 * Runs the startup splash. It waits, fades out the partner logo, optionally fades the second logo,
 * and pauses. In a web player build other than Shockwave, it goes on to the loading flow only when
 * the page URL contains one of validUrls. Otherwise the coroutine ends and the splash scene stays.
 */
using System.Collections;
[System.Serializable]
public class SceneLogos : UnityEngine.MonoBehaviour
{
    public UnityEngine.GUITexture logoPartner;
    public UnityEngine.GUITexture logoEvnerix;
    public bool fadeEvnerixLogo = false;
    /// <summary>
    /// Substrings checked against Application.absoluteURL; one match on any of them lets the game
    /// continue.
    /// </summary>
    public string[] validUrls;
    public IEnumerator Start()
    {
        yield return new UnityEngine.WaitForSeconds(1.5f);
        // Alpha starts at 0.5 and drops by 0.8 per second, so each fade takes about 0.625 seconds.
        float alpha = 0.5f;
        while (alpha > 0f)
        {
            alpha -= UnityEngine.Time.deltaTime*0.8f;
            UnityEngine.Color colorAlpha = logoPartner.color;
            colorAlpha.a = alpha;
            logoPartner.color = colorAlpha;
            yield return null;
        }
        // The loop can leave alpha slightly below zero, so the texture is also disabled to hide it
        // for good.
        logoPartner.enabled = false;
        yield return new UnityEngine.WaitForSeconds(1.5f);
        if (fadeEvnerixLogo)
        {
            alpha = 0.5f;
            while (alpha > 0f)
            {
                alpha -= UnityEngine.Time.deltaTime*0.8f;
                UnityEngine.Color colorAlpha = logoEvnerix.color;
                colorAlpha.a = alpha;
                logoEvnerix.color = colorAlpha;
                yield return null;
            }
        }
        yield return new UnityEngine.WaitForSeconds(0.3f);
        if (Evvivan.instance.isWebPlayer && !(Global.use.build == EnumBuildTarget.Shockwave))
        {
            bool correctDomain = false;
            foreach (string url in validUrls)
            {
                if (UnityEngine.Application.absoluteURL.Contains(url)) { correctDomain = true; }
            }
            // With no match, or an empty validUrls, Globals.game.FlowLoading is never reached.
            if (!correctDomain) { yield break; }
        }
        Globals.game.FlowLoading();
        yield break;
    }
    public void Main()
    {
    }
}
