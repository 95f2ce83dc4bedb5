/*
 * Draws one contest row in a list: binds selection, timer and debug buttons to the row's view
 * model, then sets the icon, title, colours and status markers from the model's state. Binding
 * waits until a view model is attached, and UpdateText runs once right then. After that it reruns
 * only when ContestNowState changes. Each run first hides every status marker, then shows only
 * those that fit the current state and tab.
 */
using UnityEngine;
using System;
using System.Linq.Expressions;
using System.ComponentModel;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;

public class ContestElementView : BaseCollectionViewCell<ContestElementViewModel> {

	public UISprite ImageContestType;		//比赛类型图片
	public UILabel LabelTitle;			//比赛标题
	public UISprite ImageCollect;			//领奖图标 
	public UILabel LabelRemainTime;			//比赛剩余时间
	public UILabel LabelEst;			//比赛状态文字(Coming Soon/ 排行榜/ 投票中)
	public UILabel LabelInVote;			//投票剩余时间
	public UISprite ImageSelected;			//选中状态
	public UIButton BtnSelf;			//点击事件
	public UILabel LabelComingSoon;			//比赛未开始时显示
	public UILabel LabelDaily;			//daily显示标签
	public UIButton BtnCheatEnter;//作弊面板开关报名按钮
	public UIButton BtnCheatVote;//作弊面板开关投票按钮
	public UIButton BtnCheatResult;//作弊面板开关结算按钮
	public UIButton BtnResetVoting;//作弊面板开关重置按钮
	public UIButton BtnResetTop10;//作弊面板开关重置按钮
	public UISprite ImageCanEnter;			//报名活动进行中报名满足条件时显示
	public UISprite ImageAlreadyEntered;		//报名活动进行中报名满足且已报名时显示
	public UILabel LabelVoteReward;			//投票活动进行中显示
	public UISprite ImageVoteReward;		//投票活动进行中显示
	public UILabel LabelVoteKeyReward;		//投票活动进行中显示
	public UISprite ImageVoteKeyReward;		//投票活动进行中显示
	public UISprite ImageLocked;			//报名活动进行中满足未满足时显示
	public UISprite ImageFinalRound;		//进入最终比赛阶段时显示

	protected override void Awake()
	{
		base.Awake();
		// The block runs once a view model is attached, so ViewModel can be read directly inside
		// it.
		this.DelayBind(() => {
			//绑定Cell显示内容与样式更新事件
			var set = this.CreateBindingSet<ContestElementView, ContestElementViewModel>();
			set.Bind(BtnSelf).To(vm => vm.SelectCommand);
			set.Bind(ImageSelected.gameObject).For(s => s.active).To(vm => vm.IsSelected);
			// The timer text passes through a converter, with the Minute timer type as its
			// parameter.
			set.Bind(LabelRemainTime).To(vm => vm.RemainTime).WithConversion(Converters.ContestVoteTimerText,(int)ContestVoteTimerType.Minute);
			// All five debug buttons call the same CheatCommand; only the integer action parameter
			// tells them apart.
			set.Bind(BtnCheatEnter).To(vm => vm.CheatCommand).CommandParameter((int)ContestDebugActionType.EnterCurrentContest);
			set.Bind(BtnCheatVote).To(vm => vm.CheatCommand).CommandParameter((int)ContestDebugActionType.VoteAllContestCurrent);
			set.Bind(BtnCheatResult).To(vm => vm.CheatCommand).CommandParameter((int)ContestDebugActionType.FinishCurrentContest);
			set.Bind(BtnResetVoting).To(vm => vm.CheatCommand).CommandParameter((int)ContestDebugActionType.ResetVoting);
			set.Bind(BtnResetTop10).To(vm => vm.CheatCommand).CommandParameter((int)ContestDebugActionType.ResetLastContesttop);
			LabelDaily.gameObject.SetActive(ViewModel.IsDailyType);
			// The debug buttons are hidden right after binding, and nothing in this class shows
			// them again.
			BtnCheatEnter.gameObject.SetActive(false);
			BtnCheatVote.gameObject.SetActive(false);
			BtnCheatResult.gameObject.SetActive(false);
			BtnResetVoting.gameObject.SetActive(false);
			BtnResetTop10.gameObject.SetActive(false);
			set.Bind(ImageFinalRound.gameObject).For(s => s.active).To(vm => vm.InVotingFinalRound);
			set.Apply();

			// Only a ContestNowState change reruns UpdateText, so a change in tab, CanEnter or
			// HasEntered alone does not redraw the row.
			this.AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.ContestNowState, this.UpdateText));
			// UpdateText ignores its arguments, so nulls are enough to draw the first state.
			this.UpdateText(null,null);
		});
	}

	//根据ContestElementViewModel进行Cell样式设置
	private void UpdateText(object sender, PropertyChangedEventArgs e)
	{
		//设置图标
		if(ViewModel.IsFashionType)
		{
			// The first matching type flag wins, checked as fashion, boutique, makeup, then daily;
			// if none is set the icon keeps its last sprite.
			ImageContestType.spriteName = "category_dresses";
		}
		else if(ViewModel.IsBoutiqueType)
		{
			ImageContestType.spriteName = "icon_boutique_contest";
		}
		else if (ViewModel.IsMakeupType)
		{
			ImageContestType.spriteName = "icon_makeup_contest";
		}
		else if(ViewModel.IsDailyType)
		{
			ImageContestType.spriteName = "show";
		}
		//设置标题
		LabelTitle.text = ViewModel.Title;
		if(ViewModel.IsCheating)
		{
			// Debug title adds the contest id and the average vote count rounded to two places,
			// for example 3.14159 becomes "(… avc:3.14)".
			LabelTitle.text = ViewModel.Title + "(" + ViewModel.Contest.ContestId + " avc:" + System.Math.Round(ViewModel.Contest.AverageVotedCount, 2) + ")";
		}
		//重置行显示标记状态
		LabelDaily.gameObject.SetActive(ViewModel.IsDailyType);
		ImageSelected.gameObject.SetActive(ViewModel.IsSelected);
		LabelRemainTime.gameObject.SetActive(false);
		LabelEst.gameObject.SetActive(false);
		ImageCollect.gameObject.SetActive(false);
		LabelComingSoon.gameObject.SetActive(false);
		ImageCanEnter.gameObject.SetActive(false);
		ImageAlreadyEntered.gameObject.SetActive(false);
		LabelVoteReward.gameObject.SetActive(false);
		LabelVoteKeyReward.gameObject.SetActive(false);
		ImageLocked.gameObject.SetActive(false);

		ImageSelected.gameObject.SetActive(ViewModel.IsSelected);
		// The icon goes back to dark grey on every run, which undoes the lighter grey set for rows
		// with disabled vote rewards.
		ImageContestType.color = new Color(0.2f, 0.2f, 0.2f);
		if(ViewModel.Contest.IsDailyContest)
		{
			// Daily contests tint the timer and status text with a fixed RGB of 107, 87, 178 out
			// of 255.
			LabelRemainTime.color = new Color(107f/255f,87f/255f,178f/255f);
			LabelEst.color = new Color(107f/255f,87f/255f,178f/255f);
		}
		//根据Contest当前状态进行样式设置
		if(ViewModel.ContestNowState == ContestElementViewModel.ContestState.Enrolling)
		{
			LabelRemainTime.gameObject.SetActive(true);
			//处于报名时若在Enter方面状态显示为'Already Entered'(已报名)或者'Can Enter'(可报名)
			if (ViewModel.CurrentTab == ContestElementViewModel.ContestTabs.Enter)
			{
				// In the Enter tab exactly one marker shows: already entered when CanEnter and
				// HasEntered, can enter when only CanEnter, otherwise locked.
				if (ViewModel.CanEnter)
				{
					if (ViewModel.HasEntered)
					{
						ImageAlreadyEntered.gameObject.SetActive(true);
					}
					else
					{
						ImageCanEnter.gameObject.SetActive(true);
					}
				}
				else
				{
					ImageLocked.gameObject.SetActive(true);
				}
			}
		}
		else if(ViewModel.ContestNowState == ContestElementViewModel.ContestState.Voting)
		{
			LabelRemainTime.gameObject.SetActive(true);
			//处于投票状态需要显示投票的奖励信息
			if(ViewModel.CurrentTab == ContestElementViewModel.ContestTabs.Vote)
			{
				LabelVoteReward.gameObject.SetActive(true);
				LabelVoteReward.text = ViewModel.VoteRewardAmount.ToString();
				LabelVoteKeyReward.gameObject.SetActive(true);
				// The key reward always reads "1"; the vote reward shows VoteRewardAmount.
				LabelVoteKeyReward.text = "1";
				if(ViewModel.IsDisableVoteReward)//各种去除奖励条件判定是否将标题和图片灰色
				{
					// When the vote reward is disabled, the title, timer, status text and icon
					// turn grey and the key reward is hidden, but the vote reward amount stays
					// visible.
					LabelTitle.color = new Color(0.566f, 0.566f, 0.566f);
					LabelRemainTime.color = new Color(0.566f, 0.566f, 0.566f);
					LabelEst.color = new Color(0.566f, 0.566f, 0.566f);
					ImageContestType.color = new Color(0.566f, 0.566f, 0.566f);
					LabelVoteReward.gameObject.SetActive(true);
					LabelVoteKeyReward.gameObject.SetActive(false);
				}
				else
				{
					LabelTitle.color = new Color(0, 0, 0);
					LabelVoteReward.gameObject.SetActive(true);
					LabelVoteKeyReward.gameObject.SetActive(true);
				}
			}
		}
		else if(ViewModel.ContestNowState == ContestElementViewModel.ContestState.Finished)
		{
			// A finished contest shows the collect icon only when CanCollect is true.
			ImageCollect.gameObject.SetActive(ViewModel.CanCollect);
		}
		else if(ViewModel.ContestNowState == ContestElementViewModel.ContestState.NotStart)
		{
			LabelComingSoon.gameObject.SetActive(true);
		}
	}
}
