/*
 * Feeds a RecyclerView with one add-image tile followed by one thumbnail per path in the view
 * model's ImagePaths. Each file is decoded at most once, into a downscaled bitmap kept in a
 * per-adapter cache. Both tile kinds share one holder class, which stores the view model and
 * position on every bind. Taps on the holder's gray box or image run the add-image command at
 * position 0 and the show-image command with the path index otherwise. Cached bitmaps are released
 * only in Cleanup.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Graphics;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;

using NorviZo.Android.Helpers;
using NorviZo.Android.Views.Adapters.ViewHolders;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Android.Views.Adapters
{
    /// <summary>
    /// Thumbnail strip: position 0 is always the add-image tile, and position n shows ImagePaths[n
    /// - 1]. Decoded bitmaps are cached in _bitmaps by path and recycled in Cleanup.
    /// </summary>
    public class ImageDisplayAdapter : RecyclerView.Adapter
    {
        private BottleCollectionViewModel _viewModel;
        private RecyclerView _recyclerView;
        /// <summary>
        /// Keyed by file path and filled on the first bind of that path, so scrolling back to a
        /// thumbnail reuses the bitmap instead of decoding the file again.
        /// </summary>
        private Dictionary<string, Bitmap> _bitmaps;

        public ImageDisplayAdapter(BottleCollectionViewModel viewModel, RecyclerView recyclerView)
        {
            _viewModel = viewModel;
            _recyclerView = recyclerView;
            _bitmaps = new Dictionary<string, Bitmap>();
        }

        /// <summary>
        /// Recycles every cached bitmap but leaves the entries in the dictionary, so it belongs
        /// after the last bind of this adapter.
        /// </summary>
        public void Cleanup()
        {
            foreach (Bitmap bitmap in _bitmaps.Values)
            {
                bitmap.Recycle();
            }
        }


        #region Adapter

        /// <summary>
        /// One extra slot for the add tile: with three paths the count is 4, and positions 1 to 3
        /// map to indexes 0 to 2.
        /// </summary>
        public override int ItemCount => _viewModel.ImagePaths.Count + 1;

        public override int GetItemViewType(int position)
        {
            if (position == 0)
            {
                return ViewTypes.AddImage;
            }

            return ViewTypes.ImageIcon;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            DisplayItemViewHolder itemHolder = holder as DisplayItemViewHolder;
            // Runs before the thumbnail work so the holder's click handler also knows position 0,
            // which skips the rest of this method.
            itemHolder.Configure(_viewModel, position);

            if (position > 0)
            {
                int index = position - 1;

                string fileName = _viewModel.ImagePaths[index];
                if (!_bitmaps.ContainsKey(fileName))
                {
                    // The first pass decodes only the bounds, giving width and height without
                    // pixels, so CalculateSampleSize can pick a factor for a 90 by 90 target
                    // before the real, reduced decode.
                    BitmapFactory.Options options = new BitmapFactory.Options();
                    options.InJustDecodeBounds = true;
                    BitmapFactory.DecodeFile(fileName, options);
                    options.InSampleSize = BitmapHelper.CalculateSampleSize(options, 90, 90);
                    options.InJustDecodeBounds = false;

                    Bitmap bitmap = BitmapFactory.DecodeFile(fileName, options);
                    _bitmaps[fileName] = bitmap;
                }

                itemHolder.Icon.SetImageBitmap(_bitmaps[fileName]);
            }
        }

        /// <summary>
        /// Both layouts must contain the graybox and image ids, because the holder looks both up
        /// and attaches click handlers to them.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            LayoutInflater inflater = LayoutInflater.FromContext(parent.Context);

            switch (viewType)
            {
                case ViewTypes.AddImage:
                    {
                        View itemView = inflater.Inflate(Resource.Layout.itemview_add_image, parent, false);
                        return new DisplayItemViewHolder(itemView);
                    }

                case ViewTypes.ImageIcon:
                    {
                        View itemView = inflater.Inflate(Resource.Layout.itemview_image_icon, parent, false);
                        return new DisplayItemViewHolder(itemView);
                    }
            }

            return null;
        }

        private void ItemClicked(object sender, EventArgs args)
        {
            int position = (int)(sender as View).Tag;
            _viewModel.DoShowImageCommand.Execute(position - 1);
        }

        #endregion Adapter


        #region Supporting Objects

        private class ViewTypes
        {
            public const int AddImage = 0;
            public const int ImageIcon = 1;
        }

        private class DisplayItemViewHolder : BaseViewHolder
        {
            private int _position;
            private BottleCollectionViewModel _viewModel;

            public View GrayBox { get; internal set; }
            public ImageView Icon { get; internal set; }

            public DisplayItemViewHolder(View itemView) : base(itemView)
            {
                GrayBox = itemView.FindViewById(Resource.Id.graybox);
                Icon = itemView.FindViewById<ImageView>(Resource.Id.image);

                GrayBox.Click -= ItemClicked;
                GrayBox.Click += ItemClicked;

                Icon.Click -= ItemClicked;
                Icon.Click += ItemClicked;
            }

            /// <summary>
            /// Called on every bind because a recycled holder can move to another position; the
            /// click handler reads these fields at tap time.
            /// </summary>
            public void Configure(BottleCollectionViewModel viewModel, int position)
            {
                _viewModel = viewModel;
                _position = position;
            }

            /// <summary>
            /// Any position n other than 0 shows image n - 1, matching the adapter's offset for the
            /// add tile.
            /// </summary>
            private void ItemClicked(object sender, EventArgs args)
            {
                if (_position == 0)
                {
                    _viewModel.DoAddImageCommand.Execute(null);
                    return;
                }
                _viewModel.DoShowImageCommand.Execute(_position - 1);
            }
        }

        #endregion
    }
}
