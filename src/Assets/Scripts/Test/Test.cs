/*
 * Runs a grinding minigame on this object's sprite. Start makes a writable copy of the sprite
 * texture, whitens and counts its opaque pixels as the goal, collects the border sprite's opaque
 * pixels into an ordered path, and starts a coroutine that waits for 90% coverage. On press and
 * drag the pointer is mapped to a pixel, and RotateGrinder snaps the grinder to the closest path
 * segment, turns it along that segment and blackens near-white pixels under it. The methods share
 * x, y, the window fields, m_Nearest1, m_Nearest2 and alfa, so the order of calls inside each
 * handler matters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using Painting;

namespace Test 
{
	public class Test : MonoBehaviour 
	{
		public GameObject m_Grinder;
		public GameObject m_Border;
		public GameObject m_Example;
		public GameObject m_Broken;
		public Texture2D m_ExampleTexture;
		public Spine.Unity.SkeletonAnimation GrinderAnimation;
		public GameObject m_Spark;
		
		private bool isActive = false;
		private float width;
		private float height;
		private float left;
		private float right;
		private float top;
		private float bot;
		
		private int x;
		private int y;
		/// <summary>
		/// Brush half-width: the window runs from x - value to x + value - 1, so 1 covers a 2x2
		/// block.
		/// </summary>
		public int value = 1;
		
		private Point m_Nearest1;
		private Point m_Nearest2;
		
		/// <summary>
		/// Opaque border pixels; SortList orders them into a chain, and the neighbour lookups treat
		/// the first and last entries as adjacent.
		/// </summary>
		private List<Point> m_ControlPointList;
		
		/// <summary>
		/// Goal count of whitened pixels versus pixels blackened so far; ChekResult compares the
		/// two.
		/// </summary>
		private int countResultPixels;
		private int currentResultPixels;
		
		private Texture2D texture;
		private Color color;
		private float alfa;
		private Vector2 mouseClickPositon;
		
		private Vector2 m_COlliderCenterPosition;
		
		private Vector2 size;
		
		private int startX;
		private int startY;
		private int finishX;
		private int finishY;
		
		private BoxCollider2D m_collider2D;
		private SpriteRenderer m_SpriteRenderer;
		
		private void Start() 
		{
			isActive = true;
			m_Broken.SetActive(true);
			m_ExampleTexture = m_Example.GetComponent<SpriteRenderer>().sprite.texture;
			m_Spark = m_Grinder.transform.FindChild("Spark").gameObject;
			GrinderAnimation.state.SetAnimation(0, "Idle", true);
			
			m_collider2D = gameObject.GetComponent<BoxCollider2D>();
		
			// Applies this object's scale and, when present, one parent's scale to the collider's
			// local size to get its world extent.
			if(transform.parent != null)
			{
				width = m_collider2D.size.x * transform.localScale.x * transform.parent.localScale.x;
				height = m_collider2D.size.y * transform.localScale.y * transform.parent.localScale.y;
			}
			else
			{
				width = m_collider2D.size.x * transform.localScale.x;
				height = m_collider2D.size.y * transform.localScale.y;
			}
			
			left = m_collider2D.bounds.center.x - width/2;
			right = m_collider2D.bounds.center.x + width/2;
			top = m_collider2D.bounds.center.y + height/2;
			bot = m_collider2D.bounds.center.y - height/2;
			m_COlliderCenterPosition = m_collider2D.bounds.center;
			
			m_SpriteRenderer = gameObject.GetComponent<SpriteRenderer>();
			
			Texture2D currentTexture  = m_SpriteRenderer.sprite.texture;
			texture = new Texture2D(currentTexture.width, currentTexture.height);
			texture.SetPixels(currentTexture.GetPixels());
			size = new Vector2(currentTexture.width, currentTexture.height);
			
			m_SpriteRenderer.sprite = Sprite.Create(texture, new Rect(Vector2.zero, new Vector2(size.x, size.y)), new Vector2(0.5f, 0.5f));
			
			// From here on size holds the example texture's dimensions, which Calculate uses to
			// bound its samples in m_ExampleTexture.
			m_SpriteRenderer = m_Example.GetComponent<SpriteRenderer>();
			
			currentTexture  = m_SpriteRenderer.sprite.texture;
			size = new Vector2(currentTexture.width, currentTexture.height);
			
			
			m_ControlPointList = new List<Point>();
			
			currentTexture = m_Border.GetComponent<SpriteRenderer>().sprite.texture;
			
			countResultPixels = 0;
			currentResultPixels = 0;
			
			color = Color.white;
			// Iterates over the border texture's dimensions, reading both the border and the copy
			// at the same coordinates. Whitening opaque copy pixels makes them match
			// ChekColorOfPixel's reference colour.
			for(int i = 0; i < currentTexture.width; i++)
			{
				for(int j = 0; j < currentTexture.height; j++)
				{
					if(currentTexture.GetPixel(i, j).a > 0)
					{
						m_ControlPointList.Add(new Point(i, j));
					}
					if(texture.GetPixel(i, j).a > 0)
					{
						texture.SetPixel(i, j, color);
						countResultPixels++;
					}
				}
			}
			texture.Apply();
			Debug.Log(countResultPixels);
			
			
			m_Nearest1 = new Point(0, 0);
			m_Nearest2 = new Point(0, 0);
			
			// SortList also starts ChekResult, so the coverage check begins only once the path
			// exists.
			SortList();
		}
		
		private void OnMouseDown()
		{
			if(isActive)
			{
				mouseClickPositon = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				x = Mathf.RoundToInt(texture.width/(right - left) * (mouseClickPositon.x - left)) - 1;
				// Same mapping as x: 128 pixels over a height of 2 with the pointer 1.5 above bot
				// gives 64 * 1.5 = 96, minus 1 = 95.
				y = Mathf.RoundToInt(texture.height/(top - bot) * (mouseClickPositon.y - bot)) - 1;
				
				if(x < 0) x = 0;
				if(y < 0) y = 0;
				if(x >= texture.width) x = texture.width - 1;
				if(y >= texture.height) y = texture.height - 1;
				
				if(ChekColorOfGroupPixels())
				{
					ChangeGroupPixels();
					texture.Apply();
				}
				
				// Seeds RotateGrinder's nearest-point search with the pressed pixel, replacing
				// whatever ChekColorOfGroupPixels stored there.
				m_Nearest1.x = x;
				m_Nearest1.y = y;
				
				AudioController.PlayStream("Grinder", true);
				RotateGrinder();
			}
		}
		
		private void SortList()
		{
			// Builds a nearest-neighbour chain from the first point, dropping any point 3 pixels
			// or closer to the last kept one. It needs at least one control point, since it reads
			// index 0.
			List<Point> tempList = m_ControlPointList;
			int index = 0;
			float min;
			float current;
			Point temporaryPoint = new Point(0, 0);
			m_ControlPointList = new List<Point>();
			
			m_ControlPointList.Add(tempList[0]);
			
			tempList.RemoveAt(0);
			while(tempList.Count > 0)
			{
				index = 0;
				min = Mathf.Infinity;
				temporaryPoint.x = m_ControlPointList[m_ControlPointList.Count - 1].x;
				temporaryPoint.y = m_ControlPointList[m_ControlPointList.Count - 1].y;
				
				for(int i = 0; i < tempList.Count; i++)
				{
					current = Distance(temporaryPoint,tempList[i]);
					if(current < min)
					{
						min = current;
						index = i;
					}
				}
				// Example: last kept (10,10); (11,10) at 1 and (12,10) at 2 are dropped, while
				// (14,10) at 4 is appended.
				if(min > 3f)
					m_ControlPointList.Add(tempList[index]);
				tempList.RemoveAt(index);
			}
			
			StartCoroutine(ChekResult());
		}
		
		IEnumerator ChekResult()
		{
			// Polls twice a second; with a goal of 1000 pixels it ends once 900 have been
			// blackened.
			while(currentResultPixels < countResultPixels*0.9f)
			{
				yield return new WaitForSeconds(0.5f);
			}
			m_Example.SetActive(false);
			m_Broken.transform.DOScale(m_Example.transform.localScale.x/2, 1.5f);
			m_Broken.transform.DOMove(GameManagerBase<Painting.GameManager>.Instance.m_Bin.transform.position, 1.5f).OnComplete(() =>
			{
				m_Broken.gameObject.SetActive(false);
				gameObject.SetActive(false);
				AudioController.PlayStream("musorka", false);
			});
			m_Broken.GetComponent<SpriteRenderer>().sortingOrder = 10;
			
			m_Border.SetActive(false);
			GrinderAnimation.state.SetAnimation(0, "Idle", true);
			m_Spark.SetActive(false);
			
			gameObject.GetComponent<SpriteRenderer>().enabled = false;
			isActive = false;
			GrinderAnimation.transform.parent.DORotate(Vector3.zero, 0.5f);
			
			StopSoundGrinder();
			GameManagerBase<Painting.GameManager>.Instance.NextDetail();
		}
		
		IEnumerator Paint()
		{
			// Clears the copy to transparent, then reveals the path one control point every 0.6
			// seconds in blue, in chain order.
			for(int i = 0; i < texture.width; i++)
			{
				for(int j= 0; j < texture.height; j++)
				{
					texture.SetPixel(i, j, Color.clear);
				}
			}
			texture.Apply();
			
			for(int i = 0; i < m_ControlPointList.Count; i++)
			{	
				yield return new WaitForSeconds(0.6f);
				texture.SetPixel(m_ControlPointList[i].x, m_ControlPointList[i].y, Color.blue);
				texture.Apply();
			}
		}
		private float Distance(Point p1, Point p2)
		{
			return Mathf.Sqrt((p1.x - p2.x)*(p1.x - p2.x) + (p1.y - p2.y)*(p1.y - p2.y));
		}
		
		private bool ChekColorOfPixel(Color _color)
		{
			// Matches only visible pixels whose RGB channels are each within 0.2 of the white
			// reference. Blackened pixels fail, so each pixel is painted and counted once.
			if(_color.a > 0 && Mathf.Abs(_color.r - color.r) <= 0.2f && Mathf.Abs(_color.g - color.g) <= 0.2f && Mathf.Abs(_color.b - color.b) <= 0.2f)
				return true;
			return false;
		}
		
		/// <summary>
		/// Same window as ChangeGroupPixels. It tests RGB only and stores the first matching pixel
		/// in m_Nearest1.
		/// </summary>
		private bool ChekColorOfGroupPixels()
		{
			startX = x - value;
			startY = y - value;
			finishX = x + value;
			finishY = y + value;
			if(startX < 0) startX = 0;
			if(startY <0) startY = 0;
			if(finishX > texture.width) finishX = texture.width;
			if(finishY > texture.height) finishY = texture.height;
			
			Color _color;
			for(int i = startX; i < finishX; i++)
			{
				for(int j = startY; j < finishY; j++)
				{
					_color = texture.GetPixel(i, j);
					if(Mathf.Abs(_color.r - color.r) <= 0.2f && Mathf.Abs(_color.g - color.g) <= 0.2f && Mathf.Abs(_color.b - color.b) <= 0.2f)
					{
						m_Nearest1.x = i;
						m_Nearest1.y = j;
						return true;
					}
				}
			}
			return false;
		}
		
		private void OnMouseUp()
		{
			StopSoundGrinder();
			GrinderAnimation.state.SetAnimation(0, "Idle", true);
			m_Spark.SetActive(false);
		}
		
		private void StopSoundGrinder()
		{
			AudioController.StopStream("Grinder");
		}
		
		private void OnMouseDrag()
		{
			if(isActive)
			{
				mouseClickPositon = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				x = Mathf.RoundToInt(texture.width/(right - left) * (mouseClickPositon.x - left)) - 1;
				y = Mathf.RoundToInt(texture.height/(top - bot) * (mouseClickPositon.y - bot)) - 1;
				if(x < 0) x = 0;
				if(y < 0) y = 0;
				if(x >= texture.width) x = texture.width - 1;
				if(y >= texture.height) y = texture.height - 1;
				
				// Dragging never paints directly here; RotateGrinder paints at the pointer's
				// projection onto the path.
				m_Nearest1.x = x;
				m_Nearest1.y = y;
				
				RotateGrinder();
			}
		}
		
		private void RotateGrinder()
		{
			
			// The closest control point plus whichever of its two chain neighbours is closer to
			// the pointer define the segment the grinder follows.
			int nearestPointindex = FindNearestPoint(m_Nearest1);
			int secondPointIndex = FindSecondPoint(nearestPointindex, m_Nearest1);
			m_Nearest1.x = m_ControlPointList[nearestPointindex].x;
			m_Nearest1.y = m_ControlPointList[nearestPointindex].y;
			
			m_Nearest2.x = m_ControlPointList[secondPointIndex].x;
			m_Nearest2.y = m_ControlPointList[secondPointIndex].y;
			
			
			float d1 = 1/(float)(m_Nearest2.x - m_Nearest1.x);
			float d2 = -1/(float)(m_Nearest2.y - m_Nearest1.y);
			
			float d3 = 1 * (float)m_Nearest1.y / (float)(m_Nearest2.y - m_Nearest1.y) - 1 * (float)m_Nearest1.x / (float)(m_Nearest2.x - m_Nearest1.x);
			
			float k1 = -d1/d2;
			
			// Angle between the segment and the vertical, 0 to 90 degrees: from (0,0) to (3,4) it
			// is acos(4/5), about 36.87. Calculate then turns it into a signed rotation.
			alfa = Mathf.Acos(Mathf.Abs(m_Nearest2.y - m_Nearest1.y)*1f/Distance(m_Nearest1, m_Nearest2));
			alfa = alfa * 180 / Mathf.PI;
			
			alfa = Calculate();
			
			m_Grinder.transform.DORotate(new Vector3(0, 0, alfa), 0.5f);
			
			// Checking the current name means drag events do not call SetAnimation again while
			// Idle2 is already playing.
			if(GrinderAnimation.state.GetCurrent(0).animation.name != "Idle2")
			{
				GrinderAnimation.state.SetAnimation(0, "Idle2", true);
				m_Spark.SetActive(true);
			}
			
			// Inverse of the pointer mapping: segment ends go from pixel indices to world
			// positions.
			Vector2 p1 = new Vector2((right - left)/texture.width*m_Nearest1.x + left, (top - bot)/texture.height*m_Nearest1.y + bot);
			Vector2 p2 = new Vector2((right - left)/texture.width*m_Nearest2.x + left, (top - bot)/texture.height*m_Nearest2.y + bot);
			
			Vector2 result = new Vector2();
			// Vertical and horizontal segments are handled apart because the slope form below
			// divides by both differences.
			if(p2.x - p1.x == 0)
			{
				result.x = p1.x;
				result.y = mouseClickPositon.y;
			}
			else if(p2.y - p1.y == 0)
			{
				result.y = p1.y;
				result.x = mouseClickPositon.x;
			}
			else 
			{
				d1 = 1/(float)(p2.y - p1.y);
				d2 = 1/(float)(p2.x - p1.x);
				d3 = 1 * (float)p1.y / (float)(p2.y - p1.y) - 1 * (float)p1.x / (float)(p2.x - p1.x);
				
				// k1 becomes the slope dy/dx and d2 the intercept; result is the foot of the
				// perpendicular from the pointer. Example: ends (0,0) and (2,2), pointer (2,0): k1
				// = 1, d2 = 0, result = (1,1).
				k1 = d2/d1;
				d2 = d3/d1;
				result.x = (mouseClickPositon.y + mouseClickPositon.x/k1 - d2) / (k1 + 1/k1);
				result.y = k1 * result.x + d2;
			}
			
			// Clamping to the segment's bounding box keeps the grinder between the two control
			// points.
			if(result.x < Mathf.Min(p1.x, p2.x))
				result.x = Mathf.Min(p1.x, p2.x);
			else if(result.x > Mathf.Max(p1.x, p2.x))
				result.x = Mathf.Max(p1.x, p2.x);
			
			if(result.y < Mathf.Min(p1.y, p2.y))
				result.y = Mathf.Min(p1.y, p2.y);
			else if(result.y > Mathf.Max(p1.y, p2.y))
				result.y = Mathf.Max(p1.y, p2.y);
			
			m_Grinder.transform.DOMove(result, 0.3f);
			
			// The clamped world point is mapped back to a pixel, and only a window that holds a
			// near-white pixel gets painted.
			x = Mathf.RoundToInt(texture.width/(right - left) * (result.x - left)) - 1;
			y = Mathf.RoundToInt(texture.height/(top - bot) * (result.y - bot)) - 1;
			
			if(x < 0) x = 0;
			if(y < 0) y = 0;
			if(x >= texture.width) x = texture.width - 1;
			if(y >= texture.height) y = texture.height - 1;
			
			if(ChekColorOfGroupPixels())
			{
				ChangeGroupPixels();
				texture.Apply();
			}
		}
		
		private float Calculate()
		{
			// Samples 29 points every 3 pixels along each normal from the segment midpoint,
			// counting opaque pixels in the example texture. The side with more hits (d2 on a tie)
			// picks the quadrant used to sign alfa.
			Vector2 vectot = new Vector2(1*(m_Nearest2.x - m_Nearest1.x), 1*(m_Nearest2.y - m_Nearest1.y));
			Vector2 middlePoint = new Vector2(m_Nearest1.x + vectot.x/2, m_Nearest1.y + vectot.y/2);
			
			vectot = vectot.normalized;
			
			Vector2 d1 = new Vector2(-vectot.y, vectot.x);
			Vector2 d2 = new Vector2(vectot.y, -vectot.x);
			
			Point temporaryPoint = new Point(0, 0);
			
			int c1 = 0;
			
			for(int i = 1; i < 30; i++)
			{
				temporaryPoint.x = Mathf.RoundToInt(middlePoint.x + d1.x*i*3);
				temporaryPoint.y = Mathf.RoundToInt(middlePoint.y + d1.y*i*3);
				if(temporaryPoint.x >= 0 && temporaryPoint.x < size.x && temporaryPoint.y >= 0 && temporaryPoint.y < size.y)
				{
					if(m_ExampleTexture.GetPixel(temporaryPoint.x, temporaryPoint.y).a > 0)
						c1++;
				}
			}
			
			int c2 = 0;
			
			for(int i = 1; i < 30; i++)
			{
				temporaryPoint.x = Mathf.RoundToInt(middlePoint.x + d2.x*i*3);
				temporaryPoint.y = Mathf.RoundToInt(middlePoint.y + d2.y*i*3);
				if(temporaryPoint.x >= 0 && temporaryPoint.x < size.x && temporaryPoint.y >= 0 && temporaryPoint.y < size.y)
				{
					if(m_ExampleTexture.GetPixel(temporaryPoint.x, temporaryPoint.y).a > 0)
						c2++;
				}
			}
			
			if(c1 > c2)
			{
				if(d1.x > 0)
				{
					if(d1.y > 0)
					{
						alfa = alfa;
					}
					else
					{
						alfa = -alfa;
					}
				}
				else
				{
					if(d1.y > 0)
					{
						alfa = -180 - alfa;
					}
					else
					{
						alfa = -180 + alfa;
					}
				}
			}
			else
			{
				if(d2.x > 0)
				{
					if(d2.y > 0)
					{
						alfa = alfa;
					}
					else
					{
						alfa = -alfa;
					}
				}
				else
				{
					if(d2.y > 0)
					{
						alfa = 180 - alfa;
					}
					else
					{
						alfa = -180 + alfa;
					}
				}
			}
			return alfa;
		
			
		}
		
		/// <summary>
		/// Linear scan; on equal distances the earliest index wins.
		/// </summary>
		private int FindNearestPoint(Point point)
		{
			float min = Mathf.Infinity;
			int currentIndex = 0;
			for(int i = 0; i < m_ControlPointList.Count; i++)
			{
				float current = Distance(point, m_ControlPointList[i]);
				if(current < min)
				{
					min = current;
					currentIndex = i;
				}
			}
			return currentIndex;
		}
		
		/// <summary>
		/// Sets m_Nearest1 and m_Nearest2 to both chain neighbours of the index, wrapping at the
		/// ends.
		/// </summary>
		private void FindResultPoint(int _index)
		{
			if(_index == 0)
			{
				m_Nearest1.x = m_ControlPointList[1].x;
				m_Nearest1.y = m_ControlPointList[1].y;
				
				m_Nearest2.x = m_ControlPointList[m_ControlPointList.Count - 1].x;
				m_Nearest2.y = m_ControlPointList[m_ControlPointList.Count - 1].y;
			}
			else if(_index == (m_ControlPointList.Count - 1))
			{
				m_Nearest1.x = m_ControlPointList[0].x;
				m_Nearest1.y = m_ControlPointList[0].y;
				
				m_Nearest2.x = m_ControlPointList[m_ControlPointList.Count - 2].x;
				m_Nearest2.y = m_ControlPointList[m_ControlPointList.Count - 2].y;
			}
			else
			{
				m_Nearest1.x = m_ControlPointList[_index - 1].x;
				m_Nearest1.y = m_ControlPointList[_index - 1].y;
				
				m_Nearest2.x = m_ControlPointList[_index + 1].x;
				m_Nearest2.y = m_ControlPointList[_index + 1].y;
			}
			
		}
		
		/// <summary>
		/// Returns the neighbour closer to point, with index 0 and the last index adjacent; ties go
		/// to the second candidate. It needs at least two control points.
		/// </summary>
		private int FindSecondPoint(int _index, Point point)
		{
			float distance1 = Mathf.Infinity;
			float distance2 = Mathf.Infinity;
			if(_index == 0)
			{
				distance1 = Distance(point, m_ControlPointList[1]);
				distance2 = Distance(point, m_ControlPointList[m_ControlPointList.Count - 1]);
				if(distance1 < distance2)
					return 1;
				else
					return m_ControlPointList.Count - 1;
			}
			else if(_index == (m_ControlPointList.Count - 1))
			{
				distance1 = Distance(point, m_ControlPointList[0]);
				distance2 = Distance(point, m_ControlPointList[m_ControlPointList.Count - 2]);
				if(distance1 < distance2)
					return 0;	
				else
					return m_ControlPointList.Count - 2;		
			}
			else
			{
				distance1 = Distance(point, m_ControlPointList[_index - 1]);
				distance2 = Distance(point, m_ControlPointList[_index + 1]);
				if(distance1 < distance2)
					return _index - 1;
				else
					return _index + 1;
			}
		}
		
		/// <summary>
		/// Recomputes the window, then blackens and counts every near-white visible pixel in it.
		/// </summary>
		private void ChangeGroupPixels()
		{
			startX = x - value;
			startY = y - value;
			finishX = x + value;
			finishY = y + value;
			if(startX < 0) startX = 0;
			if(startY <0) startY = 0;
			if(finishX > texture.width) finishX = texture.width;
			if(finishY > texture.height) finishY = texture.height;
			
			
			for(int i = startX; i < finishX; i++)
			{
				for(int j = startY; j < finishY; j++)
				{
					if(ChekColorOfPixel(texture.GetPixel(i, j)))
					{
						texture.SetPixel(i, j, Color.black);
						currentResultPixels++;
					}
				}
			}
		}
	}
}
