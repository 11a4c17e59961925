/*
 * Steps a four-page tutorial forward and back, showing one of page0 to page3 and toggling the
 * Previous and Next buttons at the ends. currentPage is the shared state: NextPage and
 * PreviousPage each move it by one and then act on its new value. Start creates the scene
 * controller that ClickHomeButton uses.
 */
using UnityEngine;

public class PageController : MonoBehaviour
{
    public GameObject page0;
    public GameObject page1;
    public GameObject page2;
    public GameObject page3;
    public GameObject previous;
    public GameObject next;
    SceneController sceneCtrl;
    /// <summary>
    /// Index of the visible page; the branches below handle 0 to 3, and no other value matches any
    /// branch.
    /// </summary>
    public int currentPage = 0;

    // Start is called before the first frame update
    void Start()
    {
        sceneCtrl = new SceneController("Tutorial");
    }

    public void NextPage() {
        currentPage++;
        if (currentPage == 0) {
            page0.SetActive(true);
        }
        else if (currentPage == 1) {
            page0.SetActive(false);
            page1.SetActive(true);
        }
        else if (currentPage == 2) {
            page1.SetActive(false);
            page2.SetActive(true);
        }
        else if (currentPage == 3) {
            page2.SetActive(false);
            page3.SetActive(true);
            next.SetActive(false);
        }
        // A forward step always leaves a page behind, so Previous is shown whichever branch ran.
        previous.SetActive(true);
    }

    public void PreviousPage() {
        currentPage--;
        if (currentPage == 0) {
            page0.SetActive(true);
            page1.SetActive(false);
            previous.SetActive(false);
        }
        else if (currentPage == 1) {
            page1.SetActive(true);
            page2.SetActive(false);
        }
        else if (currentPage == 2) {
            page2.SetActive(true);
            page3.SetActive(false);
        }
        next.SetActive(true);
    }

    public void ClickHomeButton() {
        sceneCtrl.ChangeToMain();
    }
}
