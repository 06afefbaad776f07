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
            UIDatas temp = new UIDatas();
            temp.objName = uiDataObjs[i].name;
            temp.transformPosition = uiDataObjs[i].transform.position;
            temp.transformScale = uiDataObjs[i].transform.localScale;
            temp.sizeDelta = uiDataObjs[i].GetComponent<RectTransform>().sizeDelta;
            uiPresetData.uiDataSet.Add(temp);
        }
        
    }
}
