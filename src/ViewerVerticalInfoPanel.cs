/*
 * Mirrors the viewer's name, description, header and button colors onto a vertical layout every
 * frame. Start caches each button's first child widget as that button's text.
 */
using UnityEngine;

public class ViewerVerticalInfoPanel : MonoBehaviour 
{
	public Viewer viewer;
	public UILabel nameLabel;
	public UILabel descriptionLabel;
	public UILabel descriptionHeaderLabel;
	public UISprite modelBtnSprite;
	public UISprite sceneBtnSprite;
	
	private UIWidget modelBtnText;
	private UIWidget sceneBtnText;

	void Start()
	{
		modelBtnText = modelBtnSprite.transform.GetChild(0).gameObject.GetComponent<UIWidget>();
		sceneBtnText = sceneBtnSprite.transform.GetChild(0).gameObject.GetComponent<UIWidget>();
	}

	void Update ()
	{
		nameLabel.text = viewer.nameLabel.text;
		// Only a changed description resizes the box collider to the label and resets the scroll
		// view, so scrolling is not undone every frame.
		if (descriptionLabel.text != viewer.descriptionLabel.text)
		{
			UIPanel panel = descriptionLabel.transform.parent.GetComponent<UIPanel>();
			UIScrollView scroller = panel.GetComponent<UIScrollView>();
			BoxCollider scrollerCollider = descriptionLabel.GetComponent<BoxCollider>();

			descriptionLabel.text = viewer.descriptionLabel.text;

			//do box colliders
			scrollerCollider.size = new Vector3(descriptionLabel.width, descriptionLabel.height, 0f);
			// The halves use integer division, so a 300 by 601 label gets a center of (150, -300),
			// which places the box below and to the right of the label's origin.
			scrollerCollider.center = new Vector3(descriptionLabel.width / 2, -descriptionLabel.height / 2, 0f);

			scroller.ResetPosition();
		}
		descriptionHeaderLabel.text = viewer.descriptionHeaderLabel.text;
		modelBtnSprite.color = viewer.modelBtnSprite.color; //manually grab local btn color, update sprite
		sceneBtnSprite.color = viewer.sceneBtnSprite.color; //same
		modelBtnText.color = viewer.modelBtnText.color;
		sceneBtnText.color = viewer.sceneBtnText.color;
	}
}
