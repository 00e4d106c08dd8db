/*
 * Host contract for adding, showing and removing MvvmCross fragments and dialog fragments, by
 * instance or by view model type.
 */
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;
using System;

namespace NorviZo.Android.Presentation
{
    public interface IFragmentViewHost
    {
        void AddFragment(MvxFragment fragment);
        void ShowDialogFragment(MvxDialogFragment fragment);
        void RemoveFragment(IMvxViewModel viewModel);
        bool CreateFragment(Type viewModel);
        void ShowFragment(Type viewModel);
    }
}
