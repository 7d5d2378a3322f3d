/*
 * Lets the user pick one of the registered extrapolation delegates from a generated group of radio
 * buttons and edit a start and an end point. Callers register methods with AddExtrapolationMethod,
 * set ItemName, StartPoint and EndPoint, and then let the base build the content. ApplyButtonClick
 * then fills SelectedMethod, the two points and Result, and raises ApplyClick.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Lorlevex.Ixrivo.Framework.Base.UI;
using Lorlevex.TeDy.Math;

namespace Lorlevex.TeDy.Base.UI
{
	public partial class ExtrapolationForm : IxrivoUserControl
	{
		/// <summary>
		/// Maps each delegate to the label shown on its radio button, and AddExtrapolationMethod
		/// returns false for a delegate that is already registered.
		/// </summary>
		private readonly Dictionary<ExtrapolationDelegate, string> _map = new Dictionary<ExtrapolationDelegate, string>();
		private readonly Thickness _th2 = new Thickness(2.0);
		private List<RadioButton> _rbList = new List<RadioButton>();
		private double _start;
		private double _end;
		private ExtrapolationDelegate _selected;

		public event Action ApplyClick;

		public ExtrapolationForm()
		{
			InitializeComponent();
		}
		public string ItemName { get; set; }
		
		public double StartPoint { get; set; }
		public double EndPoint { get; set; }

		public bool AddExtrapolationMethod(ExtrapolationDelegate extrapolationMethod, string methodName)
		{
			if (_map.ContainsKey(extrapolationMethod)) return false;
			_map.Add(extrapolationMethod,methodName);
			return true;
		}

		public override void ResetToDefaults()
		{
			_start = _end = 0.0;
			TbLeft.Text = TbRight.Text = TbItemName.Text = null;
			GMethods.Children.Clear();
			foreach (RadioButton rb in _rbList)
			{
				// Handlers are detached before the list is cleared, so old buttons can no longer
				// write _selected.
				rb.Checked -= RbChecked;
				rb.Tag = null;
			}
			_rbList.Clear();
		}

		protected override bool DerivedBuildContent()
		{
			TbItemName.Text = ItemName;
			
			_start = StartPoint;
			_end = EndPoint;
			TbLeft.Text = StartPoint.ToString(CultureInfo.InvariantCulture);
			TbRight.Text = EndPoint.ToString(CultureInfo.InvariantCulture);

			// With no registered methods the boxes are still filled, but the build reports
			// failure.
			if (_map.Count == 0) return false;
			FillGMethods();
			return true;
		}

		private void FillGMethods()
		{
			bool first = true;
			foreach (KeyValuePair<ExtrapolationDelegate, string> p in _map)
			{
				RadioButton rb = new RadioButton
				{
					Content = p.Value,
					Tag = p.Key,
					Margin = _th2
				};
				rb.Checked += RbChecked;
				// Because the handler is subscribed before IsChecked is set, the first button
				// raises Checked, so _selected holds the first method without a user click.
				rb.IsChecked = first;
				GMethods.Children.Add(rb);
				first = false;
				_rbList.Add(rb);
			}
		}

		private void RbChecked(object sender, RoutedEventArgs e)
		{
			_selected = (ExtrapolationDelegate)((FrameworkElement)sender).Tag;
		}

		private void ApplyButtonClick(object sender, RoutedEventArgs e)
		{
			// SelectedMethod is set even when parsing fails, and ApplyClick is raised in both
			// cases, so listeners must check Result.
			SelectedMethod = _selected;
			try
			{
				// Parsed with the invariant culture, matching how the boxes were filled; a decimal
				// comma typed by the user is read as a point.
				StartPoint = double.Parse(TbLeft.Text.Replace(',', '.'), CultureInfo.InvariantCulture);
				EndPoint = double.Parse(TbRight.Text.Replace(',', '.'), CultureInfo.InvariantCulture);
				
				Result = true;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				Result = false;
			}
			if (ApplyClick != null) ApplyClick();
		}
		public bool Result { get; private set; }

		public ExtrapolationDelegate SelectedMethod { get; private set; }
	}
}
