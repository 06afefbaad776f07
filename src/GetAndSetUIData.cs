/*
 * Copies the name, world position, local scale and RectTransform size of each object in uiDataObjs
 * into the uiDataSet list of the assigned UIPresetData. The list is cleared first and then
 * refilled in the same order, and every object needs a RectTransform.
 */
using UnityEngine;
using System.Collections.Generic;
public class GetAndSetUIData : MonoBehaviour
{
    public UIPresetData uiPresetData;
    public List<GameObject> uiDataObjs = new List<GameObject>();
    public void RecordAllUIData()
    {
        uiPresetData.uiDataSet.Clear();
        for(int i=0;i<uiDataObjs.Count;i++)
        {
            UIDatas uiData = new UIDatas();
            uiData.objName = uiDataObjs[i].name;
            uiData.transformPosition = uiDataObjs[i].transform.position;
            uiData.transformScale = uiDataObjs[i].transform.localScale;
            uiData.sizeDelta = uiDataObjs[i].GetComponent<RectTransform>().sizeDelta;
            uiPresetData.uiDataSet.Add(uiData);
        }
        
    }
}
