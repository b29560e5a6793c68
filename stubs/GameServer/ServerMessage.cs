// Stand-in for the game's server (not the real server): the mail box (api/list/present, list/message, list/like, list/request,
// api/message/...): presents, gifts, heart requests and follow notices between the users it holds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		public const int MessageGift = 0;
		public const int MessageRequest = 1;
		public const int MessageFollow = 3;
		// message/receive/multiple takes this many presents at a time
		public const int ReceiveMultipleCount = 10;

		// Another user, by id: status 404 when unknown, 400 when it is the user asking.
		private User OtherUser(User user, int id)
		{
			User other = OtherUser(id);
			if (other == user) {
				throw new ApiError(400, "自分には送れません");
			}
			return other;
		}

		// Seconds until the user may send again to another user (SendHeartInterval hours after the last send), 0 when free.
		private int SendWait(Dictionary<int, DateTimeOffset> sentAt, int toUserId)
		{
			DateTimeOffset last;
			if (!sentAt.TryGetValue(toUserId, out last)) {
				return 0;
			}
			return Math.Max(0, (int)Math.Ceiling((last.AddHours(SendHeartInterval) - Now()).TotalSeconds));
		}

		// Records a send, or status 460 (which the game shows itself) within the interval.
		private void CountSend(Dictionary<int, DateTimeOffset> sentAt, User to, string what)
		{
			if (SendWait(sentAt, to.id) > 0) {
				throw new ApiError(460, "同じ人に" + what + "のは" + SendHeartInterval + "時間に1回です");
			}
			sentAt[to.id] = Now();
		}

		// A heart from one user to another, in a box of the other's; the giver gets the incentive.
		private void SendHeart(User from, User to, List<Message> box)
		{
			CountSend(from.heartSentAt, to, "ハートを送れる");
			box.Add(new Message { type = MessageGift, fromUserId = from.id, goods_type_id = GoodsHeart, goods_id = 1, give_count = 1 });
			Give(from, CadgeIncentiveItemKind, CadgeIncentiveItemId, CadgeIncentiveItemNumber);
		}

		private string NameOf(int userId)
		{
			User user;
			return Users.TryGetValue(userId, out user) ? user.name : "";
		}

		private static IEnumerable<T> Page<T>(IEnumerable<T> list, ApiRequest request)
		{
			int limit = ApiRequest.Int(request.Request, "limit");
			list = list.Skip(Math.Max(0, ApiRequest.Int(request.Request, "offset")));
			return limit > 0 ? list.Take(limit) : list;
		}

		private object UnreadAnswer(User user)
		{
			return new { presents = user.presents.Count, messages = user.messages.Count(m => !m.read), likes = user.likes.Count(m => !m.read) };
		}

		// The user's mails not yet handled (user/get's number_of_unread).
		private int UnreadCount(User user)
		{
			return user.presents.Count + user.messages.Count(m => !m.read) + user.likes.Count(m => !m.read);
		}

		// Listed mails count as read.
		private static List<Message> Read(IEnumerable<Message> page)
		{
			List<Message> list = page.ToList();
			list.ForEach(m => m.read = true);
			return list;
		}

		// A list of one of the user's boxes (read from then on), each mail with the fields the box adds, and the unread counts.
		private object MailList(ApiRequest request, Func<User, List<Message>> box, Action<User, Message, Dictionary<string, object>> fields)
		{
			User user = FindUser(request);
			var unread = UnreadAnswer(user);
			return new {
				list = Read(Page(box(user), request)).Select(m => {
					var item = new Dictionary<string, object> {
						{ "message_id", m.id },
						{ "message_type", m.type },
						{ "user_id", m.fromUserId },
						{ "thumbnail_url", Users.ContainsKey(m.fromUserId) ? ThumbnailUrl(Users[m.fromUserId]) : "" },
						{ "name", NameOf(m.fromUserId) }
					};
					fields(user, m, item);
					return item;
				}).ToArray(),
				unread = unread
			};
		}

		private static object GoodsOf(Message m)
		{
			return new { id = m.goods_id, type = m.goods_type_id, give_count = m.give_count };
		}

		// list/present(offset, limit): the present box, oldest first.
		private object ListPresent(ApiRequest request)
		{
			return MailList(request, u => u.presents, (user, m, item) => item["goods"] = GoodsOf(m));
		}

		// list/message(offset, limit): the message box, with whether the user follows each sender and the wait to send them a heart.
		private object ListMessage(ApiRequest request)
		{
			return MailList(request, u => u.messages, (user, m, item) => {
				item["is_follow"] = user.follows.Contains(m.fromUserId) ? 1 : 0;
				item["remaining_time"] = SendWait(user.heartSentAt, m.fromUserId);
				item["goods"] = GoodsOf(m);
			});
		}

		// list/like(offset, limit): the users who liked the user's garden.
		private object ListLike(ApiRequest request)
		{
			return MailList(request, u => u.likes, (user, m, item) => item["remaining_time"] = SendWait(user.heartSentAt, m.fromUserId));
		}

		// list/request: the friends the user may ask for hearts, with the wait until the next request to each.
		private object ListRequest(ApiRequest request)
		{
			User user = FindUser(request);
			return Friends(user).Select(f => new {
				user_id = f.id.ToString(),
				thumbnail_url = ThumbnailUrl(f),
				name = f.name,
				remaining_time = SendWait(user.requestSentAt, f.id),
				clear_stage_no = ClearedStageCount(f)
			}).ToArray();
		}

		// A mail of the user's boxes, or status 404.
		private Message FindMessage(User user, ApiRequest request, params List<Message>[] boxes)
		{
			string id = ApiRequest.Text(request.Request, "message_id", "");
			foreach (List<Message> box in boxes) {
				Message found = box.FirstOrDefault(m => m.id == id);
				if (found != null) {
					return found;
				}
			}
			throw new ApiError(404, "message not found");
		}

		// message/receive(message_id): a present or gift taken; its goods given.
		private object MessageReceive(ApiRequest request)
		{
			User user = FindUser(request);
			Message message = FindMessage(user, request, user.presents, user.messages);
			if (message.type != MessageGift) {
				throw new ApiError(400, "受け取れるものがありません");
			}
			user.presents.Remove(message);
			user.messages.Remove(message);
			Give(user, message.goods_type_id, message.goods_id, message.give_count);
			return new {
				from_user_id = message.fromUserId,
				goods_id = message.goods_id,
				goods_type_id = message.goods_type_id,
				give_count = message.give_count,
				stone = user.stone,
				drop = user.drop,
				life = LifeAnswer(user)
			};
		}

		// message/receive/multiple(box_type 2: the present box): up to ReceiveMultipleCount presents taken, oldest first; hearts stay while the hearts are full.
		private object MessageReceiveMultiple(ApiRequest request)
		{
			User user = FindUser(request);
			var received = new List<Message>();
			foreach (Message message in user.presents.ToList()) {
				if (received.Count >= ReceiveMultipleCount) {
					break;
				}
				SyncLife(user);
				if (message.goods_type_id == GoodsHeart && user.life >= user.maxLife) {
					continue;
				}
				user.presents.Remove(message);
				Give(user, message.goods_type_id, message.goods_id, message.give_count);
				received.Add(message);
			}
			return new {
				receive_list = received.Select(m => new { message_id = m.id, goods_id = m.goods_id, goods_type_id = m.goods_type_id, give_count = m.give_count }).ToArray(),
				stone = user.stone,
				drop = user.drop,
				life = LifeAnswer(user)
			};
		}

		// message/send(message_type, user_id, goods): a heart (0) to the other's present box, or a heart request (1) to their message box; once per SendHeartInterval to the same user.
		private object MessageSend(ApiRequest request)
		{
			User user = FindUser(request);
			User to = OtherUser(user, ApiRequest.Int(request.Request, "user_id"));
			switch (ApiRequest.Int(request.Request, "message_type", -1)) {
			case MessageGift:
				if (ApiRequest.Int(ApiRequest.Member(request.Request, "goods"), "type") != GoodsHeart) {
					throw new ApiError(400, "ハートだけが送れます");
				}
				SendHeart(user, to, to.presents);
				break;
			case MessageRequest:
				CountSend(user.requestSentAt, to, "おねだりできる");
				to.messages.Add(new Message { type = MessageRequest, fromUserId = user.id });
				break;
			default:
				throw new ApiError(400, "bad message_type");
			}
			return UserFields(user);
		}

		// message/reply(message_id, approval): a heart request answered; approved, the asker gets a heart as a gift message.
		private object MessageReply(ApiRequest request)
		{
			User user = FindUser(request);
			Message message = FindMessage(user, request, user.messages);
			if (message.type != MessageRequest) {
				throw new ApiError(400, "おねだりではありません");
			}
			User from;
			if (ApiRequest.Int(request.Request, "approval") == 1 && Users.TryGetValue(message.fromUserId, out from)) {
				SendHeart(user, from, from.messages);
			}
			user.messages.Remove(message);
			return UserFields(user);
		}

		// message/delete(message_id): a mail of any box removed.
		private object MessageDelete(ApiRequest request)
		{
			User user = FindUser(request);
			Message message = FindMessage(user, request, user.presents, user.messages, user.likes);
			user.presents.Remove(message);
			user.messages.Remove(message);
			user.likes.Remove(message);
			return new { };
		}
	}
}
