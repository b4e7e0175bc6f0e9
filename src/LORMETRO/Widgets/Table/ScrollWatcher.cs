/*
 * Drops focus from the table's input cell whenever a drag begins or either body scrollbar moves,
 * and records whether a drag is under way. Scrollbar listeners are attached in Start or OnEnable
 * only if initialize has already set the table, and OnDisable detaches them.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace LORMETRO.Widgets.Table
{
	public class ScrollWatcher :
		MonoBehaviour,
		IBeginDragHandler,
		IEndDragHandler
	{
		private bool _isDragging = false;
		
		public Table table {
			get;
			private set;
		}

		/// <summary>
		/// True from OnBeginDrag until OnEndDrag.
		/// </summary>
		public bool isDragging {
			get {
				return _isDragging;
			}
		}
		#region UnityEngine

		private void Start()
		{
			// Without a table there is no scroller to watch, so nothing is attached.
			if (table != null)
			{
				table.bodyScroller.verticalScrollbar.onValueChanged.AddListener(onScrollerValueChanged);
				table.bodyScroller.horizontalScrollbar.onValueChanged.AddListener(onScrollerValueChanged);
			}
		}		

		private void OnEnable()
		{
			if (table != null)
			{
				table.bodyScroller.verticalScrollbar.onValueChanged.AddListener(onScrollerValueChanged);
				table.bodyScroller.horizontalScrollbar.onValueChanged.AddListener(onScrollerValueChanged);
			}
		}

		private void OnDisable()
		{
			if (table != null)
			{
				table.bodyScroller.verticalScrollbar.onValueChanged.RemoveListener(onScrollerValueChanged);
				table.bodyScroller.horizontalScrollbar.onValueChanged.RemoveListener(onScrollerValueChanged);
			}
		}
		#endregion UnityEngine

		#region UnityEngine.EventSystems.IBeginDragHandler

		public void OnBeginDrag(PointerEventData data)
		{
			_isDragging = true;
			if (table.inputCell != null)
			{
				table.inputCell.removeFocus(false);
			}
		}
		#endregion UnityEngine.EventSystems.IBeginDragHandler

		#region UnityEngine.EventSystems.IEndDragHandler

		public void OnEndDrag(PointerEventData data)
		{
			_isDragging = false;
		}
		#endregion UnityEngine.EventSystems.IEndDragHandler
		
		#region Methods
		/// <summary>
		/// Only stores the table and always returns true; it does not attach scrollbar listeners
		/// itself.
		/// </summary>
		public bool initialize(Table table)
		{
			this.table = table;		
			return true;
		}
		#endregion
		
				
		#region Event Handling
		/// <summary>
		/// The scrollbar value is ignored, so any movement on either axis ends editing.
		/// </summary>
		private void onScrollerValueChanged(float f)
		{
			if (table.inputCell != null)
			{
				table.inputCell.removeFocus(false);
			}
		}

		#endregion

	} // class ScrollWatcher
} // namespace
