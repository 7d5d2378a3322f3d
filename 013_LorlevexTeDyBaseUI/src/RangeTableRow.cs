/*
 * Holds one row of the range table: identifying and descriptive texts, a Start-to-Finish interval,
 * quantity bounds, an activity coefficient, an opaque Tag and three GridLength widths. Every
 * setter stores its value and then raises a property-change notification with the property's name,
 * even when the value is unchanged, so bound grid cells refresh. RangeTable writes W1, W2 and W3
 * from Start and Finish, and callers set the rest.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.Contracts;
using System.Windows;
using Lorlevex.Ixrivo.Framework.Base;

namespace Lorlevex.TeDy.Base.UI
{
  public class RangeTableRow : BaseNotifyChanged
  {
    #region .  Private fields  .

    private double _start;
    private double _finish;
    private double _quantityMin;
    private double _quantityMax;
    private double _coefsActivity;
    private string _phaseGroup;
    private string _phase;
    private string _name;
    private int _id;
    private string _litSource;
    private GridLength _w1;
    private GridLength _w2;
    private GridLength _w3;
    private object _tag;

    #endregion

    #region .  Constructors  .

    /// <summary>
    /// Child starts as an empty collection, and its setter is private, so code outside this class
    /// cannot replace it.
    /// </summary>
    public RangeTableRow()
    {
      Child = new ObservableCollection<RangeTableRow>();
    }

    #endregion

    #region .  Properties  .

    public int Id
    {
      get { return _id; }
      set
      {
        _id = value;
        // The notified name must match the property name exactly, or bound views miss the change.
        OnPropertyChanged("Id");
      }
    }

    public string Name
    {
      get { return _name; }
      set
      {
        _name = value;
        OnPropertyChanged("Name");
      }
    }

    public string Phase
    {
      get { return _phase; }
      set
      {
        _phase = value;
        OnPropertyChanged("Phase");
      }
    }

    public string PhaseGroup
    {
      get { return _phaseGroup; }
      set
      {
        _phaseGroup = value;
        OnPropertyChanged("PhaseGroup");
      }
    }

    public double QuantityMin
    {
      get { return _quantityMin; }
      set
      {
        _quantityMin = value;
        OnPropertyChanged("QuantityMin");
      }
    }

    public double QuantityMax
    {
      get { return _quantityMax; }
      set
      {
        _quantityMax = value;
        OnPropertyChanged("QuantityMax");
      }
    }

    /// <summary>
    /// Start and Finish are the interval RangeTable uses for the widths; changing them here does
    /// not recompute the widths, since that happens only when the table's collection changes.
    /// </summary>
    public double Start
    {
      get { return _start; }
      set
      {
        _start = value;
        OnPropertyChanged("Start");
      }
    }

    public double Finish
    {
      get { return _finish; }
      set
      {
        _finish = value;
        OnPropertyChanged("Finish");
      }
    }

    public double CoefsActivity
    {
      get { return _coefsActivity; }
      set
      {
        _coefsActivity = value;
        OnPropertyChanged("CoefsActivity");
      }
    }

    public ObservableCollection<RangeTableRow> Child { get; private set;}

    public string LitSource
    {
      get { return _litSource; }
      set
      {
        _litSource = value;
        OnPropertyChanged("LitSource");
      }
    }

    /// <summary>
    /// Star-sized widths for the parts before, within and after the interval, written by
    /// RangeTable.UpdateWeights.
    /// </summary>
    public GridLength W1
    {
      get { return _w1; }
      set
      {
        _w1 = value;
        OnPropertyChanged("W1");
      }
    }

    public GridLength W2
    {
      get { return _w2; }
      set
      {
        _w2 = value;
        OnPropertyChanged("W2");
      }
    }

    public GridLength W3
    {
      get { return _w3; }
      set
      {
        _w3 = value;
        OnPropertyChanged("W3");
      }
    }

    /// <summary>
    /// Carried over by reference when RangeTable copies a row.
    /// </summary>
    public object Tag
    {
      get { return _tag; }
      set
      {
        _tag = value;
        OnPropertyChanged("Tag");
      }
    }

    #endregion
  }
}
