/*
 * Once, on the first Update, sets every direct child's height to 0.6 times its width and sets this
 * object's height to the sum of those heights, plus 4, plus 1 for each gap between children.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeightFromWidth : MonoBehaviour
{
	private List<RectTransform> buttons;
	private float height;
    private bool trig;

	void Awake()
	{
		buttons = new List<RectTransform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			buttons.Add(transform.GetChild(i).GetComponent<RectTransform>());
		}
	}

	void Update()
	{
        #region Control menu
        if (!trig)
        {
            trig = true;
            // Установка высоты блоков.
            for (int i = 0; i < buttons.Count; i++)
            {
                // For example, two children 100 wide become 60 high each, so the parent gets 60 +
                // 60 + 4 + 1 = 125. `height` is never reset, which is why `trig` must keep this
                // block to a single run.
                buttons[i].sizeDelta = new Vector2(buttons[i].sizeDelta.x, buttons[i].sizeDelta.x * 0.6f);
                height += buttons[i].sizeDelta.x * 0.6f;
            }

            // Установка расстояния между блоками, с добавлением разделителей
            height += 4 + (buttons.Count - 1);

            // Заполнение пространства
            RectTransform rt = GetComponent<RectTransform>();
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
        }
        #endregion
    }
}
