/*
 * Spawns offer tag widgets under this object. CreateOfferTag picks one of three slots (bonus,
 * flipped discount or discount) from its flags, and builds a tag into that slot only while the
 * slot is empty, so repeated calls leave an existing tag as it is. Each tag is parented, placed
 * and scaled in local space, and its "TextBonus" label gets text and a depth. DestroyOfferTag
 * empties every filled slot so the next CreateOfferTag can build it again.
 */
using UnityEngine;


public class AddInGameOffer : MonoBehaviour
{
	public GameObject bonusTag;
	public GameObject bonusTagFlip;
	public GameObject discountTag;
	public GameObject discountTagFlip;

	void Start ()
	{

	}

	public void CreateOfferTag(bool _isBonus, bool _isFlip, Vector3 _position, float _percentage, Vector3 _scale)
	{	
		// _isBonus is checked first, so when both flags are true the bonus tag is built and
		// _isFlip is ignored.
		if(_isBonus)
		{	
			if(bonusTag == null)
			{	
				bonusTag = Instantiate(Resources.Load<GameObject>("UI/Prefabs/Offer_Tags/Bonus_Tag")) as GameObject;
		        bonusTag.name = "Bonus_Tag";
		        bonusTag.transform.parent = this.transform;
		        bonusTag.transform.localPosition = _position;  
		        bonusTag.transform.localScale = _scale; 
				// The sprite draws at depth 3 and the label at depth 6, which keeps the text drawn
				// above the tag.
				bonusTag.GetComponent<UISprite>().depth = 3;
				
				// For example, _percentage 25 gives the text "25%", a newline, then "MORE".
				bonusTag.transform.FindChild ("TextBonus").GetComponent<UILabel>().text = _percentage + "%" + "\n" + "MORE"; 
				bonusTag.transform.FindChild ("TextBonus").GetComponent<UILabel>().depth = 6;
			}
		}
		else if(_isFlip)
		{
			if(discountTagFlip == null)
			{
				discountTagFlip = Instantiate(Resources.Load<GameObject>("UI/Prefabs/Offer_Tags/Bonus_Tag")) as GameObject;
        		discountTagFlip.name = "Discount_Tag_Flip";
        		discountTagFlip.transform.parent = this.transform;
		        discountTagFlip.transform.localPosition = _position; 
		        discountTagFlip.transform.localScale = _scale; 
				discountTagFlip.GetComponent<UISprite>().depth = 3;
        		
        		// The discount tags put a leading space before the number, so 10 gives " 10%", a
        		// newline, then "OFF", drawn in yellow.
        		discountTagFlip.transform.FindChild ("TextBonus").GetComponent<UILabel>().text = " " + _percentage + "%" + "\n" + "OFF"; 
				discountTagFlip.transform.FindChild ("TextBonus").GetComponent<UILabel>().color = Color.yellow; 
				discountTagFlip.transform.FindChild ("TextBonus").GetComponent<UILabel>().depth = 6;
			}
		}
		else
		{	
			if(discountTag == null)
			{
				discountTag = Instantiate(Resources.Load<GameObject>("UI/Prefabs/Offer_Tags/Bonus_Tag")) as GameObject;
        		discountTag.name = "Discount_Tag";
        		discountTag.transform.parent = this.transform;
		        discountTag.transform.localPosition = _position; 
		        discountTag.transform.localScale = _scale; 
				discountTag.GetComponent<UISprite>().depth = 3;
        			
				discountTag.transform.FindChild ("TextBonus").GetComponent<UILabel>().text = " " + _percentage + "%" + "\n" + "OFF"; 
				discountTag.transform.FindChild ("TextBonus").GetComponent<UILabel>().color = Color.yellow; 
				discountTag.transform.FindChild ("TextBonus").GetComponent<UILabel>().depth = 6;
			}
		}
	}
	
	void SetOfferTagValues()
	{
	}

	void DestroyOfferTag()
	{
		if(bonusTag != null)
		{
			Destroy(bonusTag);
			// The field is cleared at once because Destroy only takes effect at the end of the
			// frame. Without this, a CreateOfferTag call in the same frame would still see the
			// slot as filled.
			bonusTag = null;
		}
		
		if(bonusTagFlip != null)
		{
			Destroy(bonusTagFlip);
			bonusTagFlip = null;
		}
		
		if(discountTag != null)
		{
			Destroy(discountTag);
			discountTag = null;
		}
		
		if(discountTagFlip != null)
		{
			Destroy(discountTagFlip);
			discountTagFlip = null;
		}
	}
}
