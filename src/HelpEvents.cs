/*
 * Pages through help images with next and previous buttons, plays a click sound and returns to the
 * main menu. Navigation keeps imageIndex within 0 to maxLimit, sets the Animator's "Play" bool and
 * blocks further clicks for 0.15 s through isAmim. SwitchImage shows the sprite for the current
 * index, and SwitchAnimation clears "Play".
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class HelpEvents : MonoBehaviour {
    [SerializeField]
    private int imageIndex;
    [SerializeField]
    private Sprite[] images;
    [SerializeField]
    bool isAmim;
    [SerializeField]
    private SpriteRenderer image;
    [SerializeField]
    private int maxLimit = 4;

    public void OnBackClick()
    {
        AutoFade.LoadLevel("MainMenu", 2, 1, Color.black);
    }
    public void OnButtonClick(AudioClip clip)
    {
        if (!GameManager.isSoundOFF)
        {
            AudioSource source = this.gameObject.GetComponent<AudioSource>();
            // Adds an AudioSource on first use when the object has none.
            if (source == null) source = this.gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
        }
    }
    public void OnNextClick()
    {
        if (!isAmim)
        {
            if (imageIndex < maxLimit)
            {
                imageIndex++;
                isAmim = true;
                image.transform.GetComponent<Animator>().SetBool("Play", true);
                StartCoroutine("SetAnim");

            }
        }
    }
    public void OnPreviusClick()
    {
        if (!isAmim)
        {
            if (imageIndex > 0)
            {
                imageIndex -= 1;
                isAmim = true;
                image.transform.GetComponent<Animator>().SetBool("Play", true);
                StartCoroutine("SetAnim");
            }
        }
        
    }

    public void SwitchImage()
    {
        image.sprite = images[imageIndex];
    }
    public void SwitchAnimation()
    {
        image.transform.GetComponent<Animator>().SetBool("Play", false);
    }
    /// <summary>
    /// Clears isAmim after 0.15 s, so next and previous clicks during that window are ignored.
    /// </summary>
    IEnumerator SetAnim()
    {
        yield return new WaitForSeconds(0.15f);
        isAmim = false;
    }
}
