/*
 * Shows a bottle with plus and minus controls that change its observable quantity directly.
 * Configure stores the bottle, reuses the decoded bitmap when the image path is unchanged, hooks
 * both click handlers and refreshes the count. Each click adjusts the quantity, then refreshes the
 * count and the minus control's enabled state.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using AndroidX.RecyclerView.Widget;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class BottleStepperViewHolder : BaseViewHolder
    {
        BottleChecklistWrapper _bottle;
        RecyclerView.Adapter _adapter;
        /// <summary>
        /// The decoded bitmap and the path it came from are kept across binds, so a rebind with the
        /// same path skips decoding.
        /// </summary>
        Bitmap _cachedImage;
        string _cachedImageUrl;

        public ImageView BottleImage { get; private set; }
        public TextView Volume { get; private set; }
        public TextView Name { get; private set; }
        public TextView Count { get; private set; }
        public ImageView AddBtn { get; internal set; }
        public ImageView DeductBtn { get; internal set; }

        public BottleStepperViewHolder(View itemView) : base(itemView)
        {
            BottleImage = itemView.FindViewById<ImageView>(2131296379);
            Volume = itemView.FindViewById<TextView>(Resource.Id.volume);
            Name = itemView.FindViewById<TextView>(Resource.Id.name);
            Count = itemView.FindViewById<TextView>(Resource.Id.count);
            AddBtn = itemView.FindViewById<ImageView>(Resource.Id.add);
            DeductBtn = itemView.FindViewById<ImageView>(2131297043);
        }

        public void Configure(BottleChecklistWrapper bottle, int index, RecyclerView.Adapter adapter)
        {
            _bottle = bottle;
            _adapter = adapter;

            // Decoding happens when nothing is cached yet or when the bottle's path differs from
            // the cached one.
            if (_cachedImage == null || _cachedImageUrl != bottle.LocalImageUrl)
            {
                _cachedImage = BitmapFactory.DecodeFile(bottle.LocalImageUrl);
                _cachedImageUrl = bottle.LocalImageUrl;
            }
            BottleImage.SetImageBitmap(_cachedImage);
            Volume.Text = bottle.Volume;
            Name.Text = bottle.Name;

            // Removing then adding stops handlers from stacking on rebind, so one tap changes the
            // quantity by exactly one.
            AddBtn.Click -= HandleAddClick;
            AddBtn.Click += HandleAddClick;


            DeductBtn.Click -= HandleDeductClick;
            DeductBtn.Click += HandleDeductClick;

            UpdateControls();

        }

        void HandleAddClick(object sender, System.EventArgs args)
        {
            IncreaseCount();
            UpdateControls();
        }

        void HandleDeductClick(object sender, System.EventArgs args)
        {
            DecreaseCount();
            UpdateControls();
        }


        void IncreaseCount()
        {
            _bottle.Quantity.Value += 1;
        }

        void DecreaseCount()
        {
            _bottle.Quantity.Value -= 1;
        }

        void UpdateControls()
        {
            Count.Text = $"{_bottle.Quantity.Value}";
            // Minus is disabled at zero. For example, quantity 1, then a tap on minus, gives 0,
            // and the minus control becomes inactive.
            DeductBtn.Enabled = _bottle.Quantity.Value > 0;
        }
    }
}
