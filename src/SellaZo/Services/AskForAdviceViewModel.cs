/*
 * Holds the bindable state of an "ask opinion" dialog: text, title, button label, texture and an
 * enabled flag. SendAdviceCommand stores the submitted text in FinalText and forwards it to
 * OnSendAdvice. SetEnableCommand sets Enabled from the view.
 */
using Cirrious.MvvmCross.ViewModels;
using System.Linq.Expressions;
using System.Windows.Input;
using System;
using SellaZo.Models.DB;
using UnityEngine;
using EvdaFen.Net;

    public class AskForAdviceViewModel : BaseNetworkViewModel
    {

		string _DefaultText = string.Empty;
		public string DefaultText
		{
			get { return _DefaultText; }
			set
			{
                _DefaultText = value;
				RaisePropertyChanged(() => DefaultText);
			}
		}

		/// <summary>
		/// Only the title has a non-empty default; the text and the button label start empty.
		/// </summary>
		string _DefaultTitle = "ASK OPINION";
        public string DefaultTitle
        {
            get { return _DefaultTitle; }
            set
            {
                _DefaultTitle = value;
                RaisePropertyChanged(() => DefaultTitle);
            }
        }

		string _DefaultBtnText = string.Empty;
		public string DefaultBtnText
		{
			get { return _DefaultBtnText; }
			set
			{
				_DefaultBtnText = value;
                RaisePropertyChanged(() => DefaultBtnText);
			}
		}
		
		private Texture2D _Texture = null;
		public Texture2D Texture
		{
			get { return _Texture; }
			set
			{
				_Texture = value;
				RaisePropertyChanged(() => Texture);
			}
		}

		public string FinalText;
		
		private bool _Enable;
		public bool Enabled
		{
			get { return _Enable; }
			set
			{
				_Enable = value;
				RaisePropertyChanged(() => Enabled);
			}
		}
			
        /// <summary>
        /// The handler behind this command does nothing with the value it receives.
        /// </summary>
        public ICommand UpdateClubNameCommand
        {
            get
            {
                return new MvxCommand<string>(DoUpdateClubName);
            }
        }

        void DoUpdateClubName(string value)
        {
            
        }

		public ICommand SendAdviceCommand
		{
			get
			{
				return new MvxCommand<string>(DoSendAdvice);
			}
		}

		/// <summary>
		/// An optional listener; when it is null the submitted text is only kept in FinalText.
		/// </summary>
		public Action<string> OnSendAdvice;

		void DoSendAdvice(string obj)
		{
			// FinalText is stored before the listener runs, so the listener can read it as well as
			// its argument.
			FinalText = obj;
			if (OnSendAdvice != null) OnSendAdvice(obj);
		}

		public ICommand SetEnableCommand
		{
			get
			{
				return new MvxCommand<bool>(DoSetEnable);
			}
		}

		void DoSetEnable(bool obj)
		{
			Enabled = obj;
		}
    }
