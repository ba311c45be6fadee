using UnityEngine;
/// <summary>
/// This component is used on a parent object with child nodes, to remember which child was last selected and selects it when this parent object gets enabled, instead of defaulting to the first node.
/// </summary>
[AddComponentMenu("TALRENOR/UI/Remember Last Child Selected")]
public class SIUI_RememberLastChildSelected : MonoBehaviour 
{
	private GameObject m_currentChildSelected;

	void OnEnable()
	{
		// On the first enable nothing has been remembered, so NGUI's own selection stays.
		if (m_currentChildSelected != null)
			UICamera.selectedObject = m_currentChildSelected;
	}

	void Update()
	{
		if(UICamera.selectedObject != null)
		{
			// Only direct children are compared. Selecting a grandchild or an object outside keeps
			// the previous remembered child.
			for(int i = 0; i < transform.childCount; i++)
			{
				if(transform.GetChild(i).gameObject == UICamera.selectedObject)
				{
					m_currentChildSelected = UICamera.selectedObject;
				}
			}
		}
	}
}
