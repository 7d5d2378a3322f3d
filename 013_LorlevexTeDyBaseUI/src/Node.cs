using System.Collections.Generic;
using System.Windows;

namespace Lorlevex.TeDy.Base.UI {
  /// <summary>
  /// Узел на интерфейсе: точка, к которой подключены звенья (<see cref="Edge"/>)
  /// </summary>
  public class Node {
    readonly List<Edge> _edges = new List<Edge>();
    Point _xy;

    public Node(Point xy) {
      _xy = xy;
    }

    /// <summary>
    /// Координаты узла; при перемещении подключенные звенья следуют за ним
    /// </summary>
    public Point XY {
      get => _xy;
      set {
        _xy = value;
        foreach (Edge edge in _edges) {
          edge.UpdateConnection();
        }
      }
    }

    /// <summary>
    /// Подключенные звенья
    /// </summary>
    public ICollection<Edge> Edges => _edges;

    /// <summary>
    /// Подключить звено (повторно не добавляется)
    /// </summary>
    public void AddEdge(Edge edge) {
      if (!_edges.Contains(edge)) {
        _edges.Add(edge);
      }
    }

    /// <summary>
    /// Отключить звено
    /// </summary>
    public void RemoveEdge(Edge edge) {
      _edges.Remove(edge);
    }
  }
}
