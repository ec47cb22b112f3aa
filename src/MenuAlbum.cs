/*
 * Drives an album menu's Animator and the four mode buttons under it, published through a static
 * instance. TurnForvard disables the buttons' 2D colliders and TurnBack re-enables them, and both
 * fire the same animator trigger. Sorting order is set through StaticParams in steps of 20 per
 * layer.
 */
using UnityEngine;

public class MenuAlbum : MonoBehaviour
{
    public static MenuAlbum instance;
    Animator anim;
    GameObject ButtonFreeCreate;
    GameObject ButtonStoryMode;
    GameObject ButtonFun;
    GameObject ButtonGallery;

    void Awake()
    {
        instance = this;
        anim = GetComponent<Animator>();
        // Matches every descendant and this object by exact name; a missing name leaves its field
        // null, and TurnForvard or TurnBack then throw.
        foreach (Transform t in GetComponentsInChildren<Transform>())
        {
            if (t.name == "ButtonFreeCreate") { ButtonFreeCreate = t.gameObject; }
            else if (t.name == "ButtonStoryMode") { ButtonStoryMode = t.gameObject; }
            else if (t.name == "ButtonFun") { ButtonFun = t.gameObject; }
            else if (t.name == "ButtonGallery") { ButtonGallery = t.gameObject; }
        }
    }

    public void TurnForvard()
    {
        ButtonFreeCreate.GetComponent<BoxCollider2D>().enabled = false;
        ButtonStoryMode.GetComponent<BoxCollider2D>().enabled = false;
        ButtonFun.GetComponent<BoxCollider2D>().enabled = false;
        ButtonGallery.GetComponent<BoxCollider2D>().enabled = false;
        anim.SetTrigger("Trigger");
    }
    public void TurnBack()
    {
        ButtonFreeCreate.GetComponent<BoxCollider2D>().enabled = true;
        ButtonStoryMode.GetComponent<BoxCollider2D>().enabled = true;
        ButtonFun.GetComponent<BoxCollider2D>().enabled = true;
        ButtonGallery.GetComponent<BoxCollider2D>().enabled = true;
        anim.SetTrigger("Trigger");
    }

    public void SetLowestLayer()
    {
        // Example: totalLayerCounter 3 gives order -60, below what SetHighestLayer gives for any
        // positive count.
        StaticParams.SetOrderInLayer(transform, -MenuController.instance.totalLayerCounter * 20);
    }
    public void SetHighestLayer(int _totalLayerCounter)
    {
        StaticParams.SetOrderInLayer(transform, _totalLayerCounter * 20);
    }
    public void AnimatorOnAlbumOpen()
    {
    }

}
