/*
 * User control showing a folder thumbnail: releasing the left button on its grid opens the bound
 * FolderViewModel through the diary view model, as a modal folder when IsModal is set and
 * otherwise as an ordinary item. Interactive decides whether the context menu appears, checked
 * each time the mouse enters the grid. Both flags are dependency properties registered in the
 * static constructor with default false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using landavex.CookDiary.ViewModels;

namespace landavex.CookDiary.Views
{
	public partial class FolderThumbnailView : UserControl
	{
    static FolderThumbnailView()
    {
      IsModalProperty = DependencyProperty.Register("IsModal", typeof(bool), typeof(FolderThumbnailView), new FrameworkPropertyMetadata(false));
      InteractiveProperty = DependencyProperty.Register("Interactive", typeof(bool), typeof(FolderThumbnailView), new FrameworkPropertyMetadata(false));
    }

    public FolderThumbnailView()
		{
			this.InitializeComponent();
		}

    public bool IsModal
    {
      get { return (bool)GetValue(IsModalProperty); }
      set { SetValue(IsModalProperty, value); }
    }

    public bool Interactive
    {
      get { return (bool)GetValue(InteractiveProperty); }
      set { SetValue(InteractiveProperty, value); }
    }

    private void MainGrid_MouseUp(object sender, MouseButtonEventArgs e)
    {
      if (e.ChangedButton != MouseButton.Left) return;

      var folderVM = DataContext as FolderViewModel;
      // Clicks do nothing while the DataContext is not a FolderViewModel.
      if (folderVM == null) return;

      if (IsModal) folderVM.CookDiaryVM.OpenModalFolder.Execute(folderVM);
      else         folderVM.CookDiaryVM.OpenItem.Execute(folderVM);
    }

    private void MainGrid_MouseEnter(object sender, MouseEventArgs e)
    {
      MainContextMenu.Visibility = Interactive ? Visibility.Visible : Visibility.Collapsed;
    }

    public static DependencyProperty IsModalProperty;
    public static DependencyProperty InteractiveProperty;
  }
}
