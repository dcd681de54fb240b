/*
 * Recolors a UI graphic's vertices with a vertical gradient: it finds the lowest and highest
 * vertex y, then blends each vertex from bottomColor to topColor by its height.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseVertexEffect
{
	[SerializeField] private Color32 topColor = Color.white;
	[SerializeField] private Color32 bottomColor = Color.black;

	public Gradient() { }

	public override void ModifyVertices( List<UIVertex> vertexList )
	{
		if( !IsActive() || vertexList.Count == 0 ) { return; }

		int _count = vertexList.Count;

		float _top, _bottom;
		_top = _bottom = vertexList[0].position.y;

		for( int i = 1; i < _count; ++i )
		{
			float _pos = vertexList[i].position.y;
			if( _pos > _top ) { _top = _pos; }
			else if( _pos < _bottom ) { _bottom = _pos; }
		}

		float _range = _top - _bottom;

		for( int i = 0; i < _count; ++i )
		{
			UIVertex _uiVertex = vertexList[i];
			// With bottom 0 and top 10, a vertex at y=5 gets t=0.5; a flat mesh has range 0, so t
			// is 0, every vertex takes bottomColor and nothing divides by zero.
			_uiVertex.color = Color32.Lerp( bottomColor, topColor, _range > 0 ? ( _uiVertex.position.y - _bottom ) / _range : 0 );
			vertexList[i] = _uiVertex;
		}
	}

	public void SetColor( Color32 _cTop, Color32 _cBtm )
	{
		topColor = _cTop;
		bottomColor = _cBtm;
	}

	public Color32 GetTopColor() { return topColor; }
	public Color32 GetBtmColor() { return bottomColor; }
}
