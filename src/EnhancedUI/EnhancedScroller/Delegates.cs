using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
	/// <summary>
	/// Cell view visibility changed delegate.
	/// </summary>
	public delegate void CellViewVisibilityChangedDelegate(EnhancedScrollerCellView cellView);

	/// <summary>
	/// Scroller scrolled delegate.
	/// </summary>
	/// <param name="scroller">Scroller.</param>
	/// <param name="val">Value</param>
	/// <param name="scrollPosition">Scroll position.</param>
	public delegate void ScrollerScrolledDelegate(EnhancedScroller scroller, Vector2 val, float scrollPosition);

	/// <summary>
	/// Scroller scrolling changed delegate.
	/// </summary>
	/// <param name="scroller">Scroller.</param>
	/// <param name="scrolling">If set to <c>true</c> scrolling.</param>
	public delegate void ScrollerScrollingChangedDelegate(EnhancedScroller scroller, bool scrolling);

	/// <summary>
	/// Scroller snapped delegate.
	/// </summary>
	/// <param name="scroller">Scroller.</param>
	/// <param name="cellIndex">Cell index.</param>
	/// <param name="dataIndex">Data index.</param>
	public delegate void ScrollerSnappedDelegate(EnhancedScroller scroller, int cellIndex, int dataIndex);

	/// <summary>
	/// Scroller tweening changed delegate.
	/// </summary>
	/// <param name="scroller">Scroller.</param>
	/// <param name="tweening">If set to <c>true</c> tweening.</param>
	public delegate void ScrollerTweeningChangedDelegate(EnhancedScroller scroller, bool tweening);
}
