/*
 * Draws a bar chart in Unity's immediate-mode GUI. Each frame, Update recomputes axis lengths,
 * grid spacing and the value per segment from the public layout fields and label lists. OnGUI
 * reads those shared values: it opens a GUI area at the object's local position, calls DrawChart
 * to emit GL lines and quads, and then places the y and x text labels. DrawChart needs _mat, which
 * Start creates once.
 */
using UnityEngine;
using System.Collections.Generic;

public class BarChart_GPC : MonoBehaviour
{
    /// <summary>
    /// Height of each label rectangle; x labels also sit this far above the area's bottom edge.
    /// </summary>
    private const float _labelHeight = 80;
    public float _square = 10;
    public bool _isBox;
    public bool _isLine;
    public float _areaLift = 100;
    public float _areaTop = 100;
    public float _areaWidth = 100;
    public float _areaHeight = 100;
    public float _xyMargin = 100;
    public float _yStart;
    public float _yEnd = 10;
    public Color _color = Color.yellow;
    public int _ySegment = 5;
    public int _xSegment = 5;

    [HideInInspector]
    public List<string> _ydataList = new List<string>();
    [HideInInspector]
    public List<string> _xdataList = new List<string>();

    [HideInInspector]
    public List<float> _dataList = new List<float>();
    /// <summary>
    /// Screen points for the bars, cleared and rebuilt on every DrawChart call.
    /// </summary>
    private List<Vector3> _lineInfo = new List<Vector3>();
    private float _xSpacing;
    private float _ySpacing;
    private float _yValueSpace;
    private float _yLength;
    private float _xLength;
    private Material _mat;

    void Start()
    {
        if(!_mat)
        {
            SetMaterial();
        }
    }

    private void SetMaterial()
    {
        // Inline shader with alpha blending, no depth writes and no culling, binding vertex color
        // so GL.Color calls tint the lines and quads.
        _mat = new Material("Shader \"Lines/Colored Blended\" {" + 
            "SubShader { Pass { " + 
            "    Blend SrcAlpha OneMinusSrcAlpha " + 
            "    ZWrite Off Cull Off Fog { Mode Off } " + 
            "    BindChannels {" + 
            "     Bind \"vertex\", vertex Bind \"color\", color }} } }");
        _mat.hideFlags = HideFlags.HideAndDontSave;
        _mat.shader.hideFlags = HideFlags.HideAndDontSave;
    }

    void Update()
    {
        //计算y轴、x轴长度
        _yLength = _areaHeight - _xyMargin * 2;
        // The x axis runs from _xyMargin to _areaWidth, so it loses only one margin, while the y
        // axis loses one at each end.
        _xLength = _areaWidth - _xyMargin;
        //计算y、x轴间距
        if (_ydataList.Count > 0)
        {
            // A y label list sets the segment count, so grid lines, value steps and labels follow it.
            _ySegment = _ydataList.Count;
            _ySpacing = _yLength / _ydataList.Count;
        }
        else
        {
            _ySpacing = _yLength / _ySegment;
        }
        if (_xdataList.Count > 0)
        {
            _xSpacing = _xLength / _xdataList.Count;
        }
        else
        {
            _xSpacing = _xLength / _xSegment;
        }

        //计算每格y的值间距
        _yValueSpace = (_yEnd - _yStart) / _ySegment;
    }

    void OnGUI()
    {
        if (_isBox)
        {
            // GUI y grows downward, so the local y position is negated.
            GUI.Box(new Rect(transform.localPosition.x, -transform.localPosition.y, _areaWidth, _areaHeight), string.Empty);
        }

        GUILayout.BeginArea(new Rect(transform.localPosition.x, -transform.localPosition.y, _areaWidth, _areaHeight));
        DrawChart();

        GUIStyle txtStyle = new GUIStyle();
        txtStyle.normal.background = null;
        txtStyle.normal.textColor = new Color(1, 0, 0);
        txtStyle.fontSize = 40;
        if (_ydataList.Count > 0)
        {
            for (int i = 1, max = _ydataList.Count; i < max+1; i++)
            {
                string _newstring = _ydataList[i - 1];
                GUI.Label(new Rect(20, _areaHeight - _ySpacing * i - (_xyMargin - 30) - 10, _newstring.Length * 10, _labelHeight), _newstring, txtStyle);
            }
        }
        else
        {
            // One label per segment, each reading the value at its grid line.
            for (int i = 1; i < _ySegment + 1; i++)
            {
                string _newstring = (_yStart + i * _yValueSpace).ToString();
                GUI.Label(new Rect(20, _areaHeight - _ySpacing * i - (_xyMargin - 30) - 45, _newstring.Length * 10, _labelHeight), _newstring, txtStyle);
            }
        }
        if (_xdataList.Count > 0)
        {
            for (int i = 1, max = _xdataList.Count; i < max + 1; i++)
            {
                string _newstring = _xdataList[i - 1];
                GUI.Label(new Rect(_xSpacing * i, _areaHeight - _labelHeight, _newstring.Length * 10, _labelHeight), _newstring, txtStyle);
            }
        }
 
        GUILayout.EndArea();
    }

    void DrawChart()
    {
        GL.PushMatrix();
        _mat.SetPass(0);
        GL.Begin(GL.LINES);

        //绘制基准线
        GL.Color(_color);
        GL.Vertex3(_xyMargin, _xyMargin, 0);
        GL.Vertex3(_xyMargin, _areaHeight - _xyMargin, 0);
        GL.Color(_color);
        GL.Vertex3(_xyMargin, _areaHeight - _xyMargin, 0);
        GL.Vertex3(_areaWidth, _areaHeight - _xyMargin, 0);
        GL.End();

        //绘制网格线
        GL.Begin(GL.LINES);

        GL.Color(_color);
        for (int i = 1; i < _ySegment + 1; i++)
        {
            //第一条线就是x基线无需绘制
            if (i == _ySegment)
            {
                continue;
            }
            GL.Color(_color);
            GL.Vertex3(_xyMargin, _areaHeight - i * _ySpacing - _xyMargin, 0);
            GL.Vertex3(_areaWidth, _areaHeight - i * _ySpacing - _xyMargin, 0);
        }
        GL.End();


        //计算各点信息
        _lineInfo.Clear();
        if (_dataList.Count > 0)
        {
            for (int i = 0; i < _dataList.Count; i++)
            {
                float _value = _dataList[i];
                // Example: value 4, _yStart 0 and step 2 give 2 segments; with _ySpacing 80,
                // _yLength 400 and margin 100, y is 400-160+100 = 340, above the baseline at 500,
                // since larger values map to smaller y.
                float _valueDivY = (_value - _yStart) / _yValueSpace;
                _lineInfo.Add(new Vector3(i * _xSpacing + _xyMargin, _yLength - _valueDivY * (_ySpacing) + _xyMargin, 0));
            }
        }

        //绘制每段线
        for (int i = 0; i < _lineInfo.Count; i++)
        {
            // The last point is paired with itself, so its connecting line has zero length but its
            // bar is still drawn.
            DrawBar(_lineInfo[i], _lineInfo[Mathf.Min(i + 1, _lineInfo.Count - 1)]);
        }
        GL.PopMatrix();
    }

    void DrawBar(Vector3 start,Vector3 end)
    {
        if (_isLine)
        {
            // In line mode, a segment to the next point is drawn before the bar quad.
            GL.Begin(GL.LINES);
            GL.Color(_color);
            GL.Vertex(start);
            GL.Vertex(end);
            GL.End();
        }

        GL.Begin(GL.QUADS);
        GL.Color(_color);
        GL.Vertex3(start.x, start.y, 0);
        // The quad's bottom edge at _yLength + _xyMargin equals _areaHeight - _xyMargin, the x
        // baseline, and the bar extends _square to the right of the point.
        GL.Vertex3(start.x, _yLength + _xyMargin, 0);
        GL.Vertex3(start.x + _square, _yLength + _xyMargin, 0);
        GL.Vertex3(start.x + _square, start.y, 0);
        GL.End();

    }
}
