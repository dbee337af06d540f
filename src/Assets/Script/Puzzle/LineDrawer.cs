/*
 * Plays a line-clear effect on the puzzle grid. Draw spawns two copies of the horizontal or
 * vertical particle prefab at a cell. A coroutine moves the copies apart in opposite directions
 * for m_DrawTime seconds, then destroys both after m_StillTime. Before they move, the pair is
 * pushed apart by m_SpawnPointOffset. CalcDest measures how far each end must travel from the cell
 * to its side of the board, so both ends finish in the same time.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class LineDrawer : MonoBehaviour
{
	private const int START_INDEX = 0;
	private const int END_INDEX = 1;
	private const float ADJUST_OFFSET = 0.5f;

	public enum LINE_TYPE
	{
		HLINE = 0,
		VLINE = 1,
	}


	[SerializeField] private Transform SpawnPlace;
	[SerializeField] private GameObject HLineParticleObject;
	[SerializeField] private GameObject VLineParticleObject;
	[SerializeField]
	private float m_DrawTime;
	[SerializeField]
	private float m_StillTime;
	[SerializeField]
	private Vector2 m_SpawnPointOffset;

	public void Draw(LINE_TYPE type, int column, int row)
	{
		// Column and row are used directly as local x and y under SpawnPlace, so one grid cell is
		// one local unit.
		Vector3 localPos = new Vector3(column, row, -5f);
		GameObject linePrefab = (type == LINE_TYPE.HLINE ? HLineParticleObject : VLineParticleObject);

		var startParticle = Instantiate(linePrefab);
		// Each particle is activated only after it is parented and placed, so it starts at the
		// cell and not at the prefab's own position.
		startParticle.SetActive(false);
		startParticle.transform.SetParent(SpawnPlace);
		startParticle.transform.localPosition = localPos;
		startParticle.SetActive(true);
		var endParticle = Instantiate(linePrefab);
		endParticle.SetActive(false);
		endParticle.transform.SetParent(SpawnPlace);
		endParticle.transform.localPosition = localPos;
		endParticle.SetActive(true);

		LineDetail detail;
		detail.type = type;
		detail.row = row;
		detail.column = column;

		//延長処理
		Coroutine coro = StartCoroutine (DrawParticle (startParticle, endParticle, detail));
	}

	/// <summary>
	/// Draws the particle.
	/// </summary>
	private IEnumerator DrawParticle(GameObject startParticle, GameObject endParticle, LineDetail detail)
	{
		float end = 0f;
		AddSpawnOffset(startParticle, endParticle, detail.type);
		float start; CalcDest(detail, out start, out end);

		// The per-frame step is distance divided by draw time, times the delta time of the frame
		// in which the coroutine starts. For example, distance 6, draw time 0.5 and delta 0.02
		// give 0.24 units per frame.
		float startPointVelocity = (start / m_DrawTime) * Time.deltaTime;
		float endPointVelocity = (end / m_DrawTime) * Time.deltaTime;

		float duration = 0f;
		while (true) {
			Vector3 startPos = startParticle.transform.localPosition;
			Vector3 endPos = endParticle.transform.localPosition;
			switch (detail.type) {
			case LINE_TYPE.HLINE:
				// Horizontal lines extend left from the start particle and right from the end
				// particle; vertical lines extend up and down.
				startPos.x -= startPointVelocity;
				endPos.x += endPointVelocity;
				break;
			case LINE_TYPE.VLINE:
				startPos.y += startPointVelocity;
				endPos.y -= endPointVelocity;
				break;
			}

			startParticle.transform.localPosition = startPos;
			endParticle.transform.localPosition = endPos;
			yield return null;
			// Time is added after the yield, so the loop stops once the summed frame time reaches
			// m_DrawTime.
			duration += Time.deltaTime;
			if (duration >= m_DrawTime) {
				break;
			}
		}

		Destroy(startParticle, m_StillTime);
		Destroy(endParticle, m_StillTime);
	}

	private void AddSpawnOffset(GameObject startParticle, GameObject endParticle, LINE_TYPE type) {
		Vector3 startPos = startParticle.transform.localPosition;
		Vector3 endPos = endParticle.transform.localPosition;
		switch (type) {
		case LINE_TYPE.HLINE:
			startPos.x -= m_SpawnPointOffset.x;
			endPos.x += m_SpawnPointOffset.x;
			break;
		case LINE_TYPE.VLINE:
			startPos.y += m_SpawnPointOffset.y;
			endPos.y -= m_SpawnPointOffset.y;
			break;
		}
		startParticle.transform.localPosition = startPos;
		endParticle.transform.localPosition = endPos;
	}

	/// <summary>
	/// Calculate the distance from the specified origin to start the particle drop orientation and the end.
	/// </summary>
	/// <param name="detail">Line detail.</param>
	/// <param name="start">Start.</param>
	/// <param name="end">End.</param>
	private void CalcDest(LineDetail detail, out float start, out float end)
	{
		start = end = 0f;

		// Distances are measured from the bare cell, before the spawn offset is applied.
		Vector3 origin = new Vector3(detail.column, detail.row, 0f);
		Vector3 startPos = Vector3.zero;
		Vector3 endPos = Vector3.zero;

		switch (detail.type) {
		case LINE_TYPE.HLINE:
			// Example: row 3, column 2 and MaxColumn 8 give a start distance of 4 to x = -2 and an
			// end distance of 7 to x = 9.
			startPos = new Vector3(-2f, detail.row, 0f);
			endPos = new Vector3(PuzzleDataManager.MaxColumn + 1, detail.row, 0f);
			start = Vector3.Distance(origin, startPos);
			end = Vector3.Distance(origin, endPos);
			break;
		case LINE_TYPE.VLINE:
			// Vertical ends lie at MaxRow + 2 above the cell and at -2 below it, in the cell's
			// column.
			startPos = new Vector3(detail.column, PuzzleDataManager.MaxRow + 2, 0f);
			endPos = new Vector3(detail.column, -2f, 0f);
			start = Vector3.Distance(origin, startPos);
			end = Vector3.Distance(origin, endPos);
			break;
		}
	}

	private struct LineDetail {
		public LINE_TYPE type;
		public int row;
		public int column;
	}
}
