/*
 * A job for a staff member (assist a shopper, stock or clean a piece of furniture), handed to
 * CharacterService.RequestStaffTask: what to do, the furniture it is for and the shopper count,
 * and the actions run when a staff member starts it, fails it or finishes it.
 */
using System;
using SellaZo.Models.DB;

namespace SellaZo.Services
{
    public class StaffTask
    {
        public HandleActionType ActionType { get; private set; }
        public int UserFurnitureId { get; private set; }
        public int CharacterCount { get; private set; }

        private Action _startAction;
        private Action _failureAction;
        private Action _successAction;

        public static StaffTask Create(HandleActionType actionType, int userFurnitureId, int characterCount)
        {
            return new StaffTask
            {
                ActionType = actionType,
                UserFurnitureId = userFurnitureId,
                CharacterCount = characterCount
            };
        }

        public StaffTask AddStartAction(Action action)
        {
            _startAction += action;
            return this;
        }

        public StaffTask AddFailureAction(Action action)
        {
            _failureAction += action;
            return this;
        }

        public StaffTask AddSuccessAction(Action action)
        {
            _successAction += action;
            return this;
        }

        public void Start()
        {
            if (_startAction != null)
                _startAction();
        }

        public void Fail()
        {
            if (_failureAction != null)
                _failureAction();
        }

        public void Succeed()
        {
            if (_successAction != null)
                _successAction();
        }
    }
}
