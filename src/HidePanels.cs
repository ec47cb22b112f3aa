using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class HidePanels : MonoBehaviour {

	public GameObject[] toolsPanels, shadesPanels;
	public GameObject colorsPanel;

	public void Hide ()
	{		
		StartCoroutine(HideCoroutine());	
	}

	public void Hide (GameObject obj)
	{		
		StartCoroutine(HideCoroutine(obj));		
	}
		
	/// <summary>
	/// Shade panels always close. A null obj means a GUI button was pressed, so every panel closes.
	/// Painting is re-enabled only after the waits below finish.
	/// </summary>
	IEnumerator HideCoroutine(GameObject obj = null)
	{
		//если были открыты какие либо Shades панели - закрываем все
		foreach(GameObject shad in shadesPanels) if (shad.activeInHierarchy) shad.SetActive(false);

		//выбрали один из режимов - задумка в том что если обэкт не распознан - то какая то из GUI кнопок - соответственно скрываем все панели
		if (obj)//выбрали инструмент - и перешли к его параметрам (размера, цвета ....)
		{
			//если открыта панель MainColorPanel - закрываем
			if(colorsPanel.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("MainColorPanel"))
			{
				colorsPanel.GetComponent<Animator>().Play("MainColorPanelBack");
				// The pause lets the colour panel finish sliding out before the tool panels move.
				yield return new WaitForSeconds(0.3f);				
			}
			//все панели выбора инструментов переводим в режим SizePanelBack в соответсии с тем как они расположены в сцене (обэкт не закрываем - мы к ниму переходим)
			foreach(GameObject ob  in toolsPanels) if(ob!=obj)	
			{
				if(ob.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("SizePanel"))
				{
					ob.GetComponent<Animator>().Play("SizePanelBack");
					// Each open tool panel closes in turn, 0.4 s apart, so several open panels
					// lengthen the wait.
					yield return new WaitForSeconds(0.4f);
				}					
			}
			//переходим к параметрам (активируем SizePanel)
			obj.GetComponent<Animator>().Play("SizePanel");
		}else
		{
			//если открыта панель MainColorPanel - закрываем
			if(colorsPanel.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("MainColorPanel"))
			{
				colorsPanel.GetComponent<Animator>().Play("MainColorPanelBack");
				yield return new WaitForSeconds(0.3f);				
			}
			//если открыта панель BucketColorPanel - закрываем
			if(colorsPanel.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("BucketColorPanel"))
			{
				colorsPanel.GetComponent<Animator>().Play("BucketColorPanelBack");
				yield return new WaitForSeconds(0.3f);				
			}
			//если был выбран инструмент - то он тоже возвращается назад - но без ожидания 
			foreach(GameObject ob  in toolsPanels) {if(ob.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("SizePanel"))
				{					
					// There is no wait here, so painting is re-enabled while these panels are
					// still sliding back.
					ob.GetComponent<Animator>().Play("SizePanelBack");
				};}
		}


		//устанавливаем флаг разрешения рисовать на поле
		Painter.instance.paint = true;
	
	}

}
