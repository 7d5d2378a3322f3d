/*
 * Draws one link between two Node objects on a Canvas as one to four parallel Line shapes, one per
 * Order, spread across a band Order × StrokeThickness wide. Assigning StartNode or FinishNode
 * unregisters the edge from the previous node, registers it with the new one through AddEdge and
 * copies the node's XY into the endpoints. Each endpoint setter redraws every line through
 * UpdatePosition. Nothing here follows node movement, so UpdateConnection has to be called when a
 * node moves. Lines use StrokeConnected only while both ends are set, change dash pattern with
 * Selected, and forward mouse presses as this edge's MouseDown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Lorlevex.TeDy.Base.UI {
  /// <summary>
  /// Звено на интерфейсе
  /// </summary>
  public class Edge {
    /// <summary>
    /// One Line per unit of Order, each also a child of _parent; the Order setter keeps the count
    /// equal to _order.
    /// </summary>
    readonly List<Line> _uiLines = new List<Line>();
    Node _startNode;
    /// <summary>
    /// Remembers the node assigned last, so the next assignment can unregister the edge from it.
    /// </summary>
    Node _prevStartNode;
    Node _finishNode;
    Node _prevFinishNode;
    Brush _strokeConnected;
    Brush _strokeUnConnected;

    readonly Canvas _parent;
    Point _p1;
    Point _p2;
    double _strokeThickness;
    bool _selected;

    int _order = 1;
    /// <summary>
    /// Width of the band the parallel lines spread over, kept as _order × _strokeThickness.
    /// </summary>
    double _totalThickness = 10;
    /// <summary>
    /// {1, 0} draws a solid line; {1, 1} alternates equal dashes and gaps, measured in stroke
    /// thicknesses.
    /// </summary>
    DoubleCollection _unselectedDashes = new DoubleCollection() { 1, 0 };
    DoubleCollection _selectedDashes = new DoubleCollection() { 1, 1 };

    /// <summary>
    /// Порядковый номер
    /// </summary>
    public int Order {
      get => _order;
      set {
        // Out-of-range values fall back to 1 instead of failing.
        if (value < 1 || value > 4) {
          _order = 1;
        }
        else {
          _order = value;
        }

        _totalThickness = _order * _strokeThickness;
        // Lines are rebuilt only when the count changes; setting the same Order again keeps the
        // existing lines.
        if (_order != _uiLines.Count) {
          foreach (Line line in _uiLines) {
            _parent.Children.Remove(line);
          }

          _uiLines.Clear();
          for (int i = 0; i < _order; i++) {
            Line newLine = new Line { StrokeThickness = _strokeThickness, Stroke = StrokeConnected };
            newLine.MouseDown += (sender, args) => { MouseDown?.Invoke(this, args); };
            _uiLines.Add(newLine);
            _parent.Children.Add(newLine);
          }

          // New lines have no coordinates or final colour yet, so positions, endpoints and stroke
          // are all reapplied.
          UpdatePosition();
          UpdateConnection();
          UpdateConnectionStatus();
        }
      }
    }

    /// <summary>
    /// Длина
    /// </summary>
    public double Length {
      // Distance between the endpoint coordinates, not between the offset lines; e.g. (0,0) to
      // (3,4) gives 5.
      get {
        double lx = X2 - X1;
        double ly = Y2 - Y1;
        return System.Math.Sqrt(lx * lx + ly * ly);
      }
    }

    /// <summary>
    /// Ортогональный вектор
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <param name="r"></param>
    /// <returns></returns>
    static Point OrthogonalVector(Point a, Point b, double r) {
      // Returns b moved a distance r along a perpendicular to the segment from a to b.
      double dx = a.X - b.X;
      double dy = a.Y - b.Y;

      // A vertical segment, or a equal to b, shifts along X; a horizontal one shifts along Y.
      if (dx == 0) {
        return new Point(r + b.X, b.Y);
      }
      else if (dy == 0) {
        return new Point(b.X, r + b.Y);
      }

      // The direction (-dy/dx, 1) is perpendicular to (dx, dy), and yy scales it to length |r|;
      // e.g. a=(0,0), b=(4,4), r=√2 gives yy=1 and the point (3,5).
      double yy = r / System.Math.Sqrt((dy * dy) / dx / dx + 1);
      return new Point((-dy / dx) * yy + b.X, yy + b.Y);
    }

    /// <summary>
    /// Spreads total lines evenly over [-r/2, r/2]: with r 6 and total 3 the shifts are -3, 0 and
    /// 3, and a single line stays on the centre line.
    /// </summary>
    static double Idx2Shift(double r, int idx, int total) {
      if(total==1) return 0;
      return -r / 2 + r * (idx - 1) / (total - 1);
    }

    /// <summary>
    /// При нажатии левой кнопки мыши
    /// </summary>
    public event MouseButtonEventHandler MouseDown;

    /// <summary>
    /// Выбран ли он
    /// </summary>
    public bool Selected {
      get => _selected;
      set {
        _selected = value;
        UpdateSelectionOutline();
      }
    }

    /// <summary>
    /// Вид штриха не выделенной линии
    /// </summary>
    public DoubleCollection UnselectedDashes {
      get => _unselectedDashes;
      set {
        _unselectedDashes = value;
        UpdateSelectionOutline();
      }
    }

    /// <summary>
    /// Вид штриха выделенной линии
    /// </summary>
    public DoubleCollection SelectedDashes {
      get => _selectedDashes;
      set {
        _selectedDashes = value;
        UpdateSelectionOutline();
      }
    }

    /// <summary>
    /// Обновить подсвечивание выделенного звена
    /// </summary>
    void UpdateSelectionOutline() {
      foreach (Line line in _uiLines) {
        // Every line of the edge shares the same dash pattern.
        line.StrokeDashArray = _selected ? SelectedDashes : UnselectedDashes;
      }
    }

    /// <summary>
    /// Начальный узел
    /// </summary>
    public Node StartNode {
      get => _startNode;
      set {
        _startNode = value;
        // The previous node is unregistered before the new one registers, so assigning the same
        // node again removes the edge and adds it back.
        _prevStartNode?.RemoveEdge(this);
        _prevStartNode = _startNode;
        _startNode?.AddEdge(this);
        UpdateConnection();
        UpdateConnectionStatus();
      }
    }

    /// <summary>
    /// Конечный узел
    /// </summary>
    public Node FinishNode {
      get => _finishNode;
      set {
        _finishNode = value;
        _prevFinishNode?.RemoveEdge(this);
        _prevFinishNode = _finishNode;
        _finishNode?.AddEdge(this);
        UpdateConnection();
        UpdateConnectionStatus();
      }
    }

    /// <summary>
    /// Связывание звена с узлами
    /// </summary>
    public void UpdateConnection() {
      // An end that is not set keeps its last coordinates.
      if (StartNode != null) {
        X1 = StartNode.XY.X;
        Y1 = StartNode.XY.Y;
      }

      if (FinishNode != null) {
        X2 = FinishNode.XY.X;
        Y2 = FinishNode.XY.Y;
      }
    }


    void UpdatePosition() {
      for (int i = 0; i < _uiLines.Count; i++) {
        double shift = Idx2Shift(_totalThickness, i + 1, Order);
        // Swapping the arguments negates both dx and dy, which leaves the offset unchanged, so
        // both ends shift alike and each line stays parallel to the centre line.
        Point x1Y1 = OrthogonalVector(_p2, _p1, shift);
        Point x2Y2 = OrthogonalVector(_p1, _p2, shift);
        _uiLines[i].X1 = x1Y1.X;
        _uiLines[i].X2 = x2Y2.X;
        _uiLines[i].Y1 = x1Y1.Y;
        _uiLines[i].Y2 = x2Y2.Y;
      }
    }

    /// <summary>
    /// Координата X начала
    /// </summary>
    public double X1 {
      get => _p1.X;
      set {
        _p1.X = value;
        UpdatePosition();
      }
    }

    /// <summary>
    /// Координата X конца
    /// </summary>
    public double X2 {
      get => _p2.X;
      set {
        _p2.X = value;
        UpdatePosition();
      }
    }

    /// <summary>
    /// Координата Y начала
    /// </summary>
    public double Y1 {
      get => _p1.Y;
      set {
        _p1.Y = value;
        UpdatePosition();
      }
    }

    /// <summary>
    /// Координата Y конца
    /// </summary>
    public double Y2 {
      get => _p2.Y;
      set {
        _p2.Y = value;
        UpdatePosition();
      }
    }

    /// <summary>
    /// Цвет линии соединения соединенных звеньев
    /// </summary>
    public Brush StrokeConnected {
      get => _strokeConnected;
      set {
        _strokeConnected = value;
        UpdateConnectionStatus();
      }
    }

    /// <summary>
    /// Цвет линии соединения несвязанных звеньев
    /// </summary>
    public Brush StrokeUnConnected {
      get => _strokeUnConnected;
      set {
        _strokeUnConnected = value;
        UpdateConnectionStatus();
      }
    }

    /// <summary>
    /// Обновить подсвечивание для случая подключения связи к узлу на схеме (например синий его цвет , или наоборот серый , опускаем ее или поднимаем и т.д.)
    /// </summary>
    public void UpdateConnectionStatus() {
      foreach (Line line in _uiLines) {
        // The colour depends only on whether both ends are set, not on which nodes they are.
        if ((StartNode != null) && (FinishNode != null)) {
          line.Stroke = _strokeConnected;
        }
        else {
          line.Stroke = _strokeUnConnected;
        }
      }
    }

    /// <summary>
    /// Толщина линии соединения
    /// </summary>
    public double StrokeThickness {
      get => _strokeThickness;
      set {
        _strokeThickness = value;
        foreach (Line line in _uiLines) {
          line.StrokeThickness = _strokeThickness;
        }
        // The new spacing takes effect the next time UpdatePosition runs, such as when an endpoint
        // changes.
        _totalThickness = _order * _strokeThickness;
      }
    }


    /// <summary>
    /// Связывание с родительским компонентом
    /// </summary>
    /// <param name="parent"></param>
    public Edge(Canvas parent) {
      _parent = parent;
      // A new edge starts with one line to match the default Order of 1; its stroke stays unset
      // until a stroke brush or a node is assigned.
      Line newLine = new Line();
      newLine.MouseDown += (sender, args) => { MouseDown?.Invoke(this, args); };
      _uiLines.Add(newLine);
      _parent.Children.Add(newLine);
    }

    /// <summary>
    /// Удаление
    /// </summary>
    public void Remove() {
      // Unregisters the edge from both nodes and clears the ends, which turns the lines to
      // StrokeUnConnected; the shapes leave the canvas but stay in _uiLines.
      if ((StartNode != null) && StartNode.Edges.Contains(this)) {
        StartNode.RemoveEdge(this);
      }
      StartNode = null;
      if ((FinishNode != null) && FinishNode.Edges.Contains(this)) {
        FinishNode.RemoveEdge(this);
      }
      FinishNode = null;
      foreach (Line line in _uiLines) {
        _parent.Children.Remove(line);
      }
    }

    /// <summary>
    /// ToString
    /// </summary>
    /// <returns></returns>
    public override string ToString() {
      string s1 = StartNode == null ? "null" : StartNode.ToString();
      string s2 = FinishNode == null ? "null" : FinishNode.ToString();
      string s3 = "";
      // Orders 1 to 3 map to -, = and #, and Order 4 prints ?, e.g. "A = B" for a double link.
      switch (Order) {
        case 1:
          s3 = "-";
          break;
        case 2:
          s3 = "=";
          break;
        case 3:
          s3 = "#";
          break;
        default:
          s3 = "?";
          break;
      }
      return $"{s1} {s3} {s2}";
    }

    /// <summary>
    /// Соседний узел
    /// </summary>
    /// <param name="x"></param>
    /// <returns></returns>
    public Node Neighbour(Node x) {
      // Returns the other end for either end, or null when x is not attached; for a loop whose two
      // ends are both x, it returns x.
      if (StartNode == x) return FinishNode; if (FinishNode == x) return StartNode; return null;
    }

    /// <summary>
    /// Существует ли связь
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    public bool ConnectedTo(Node node) {
      return StartNode == node || FinishNode == node;
    }
  }
}
